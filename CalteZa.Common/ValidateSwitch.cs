/*
 * Checks that every named command-line switch is in an allowed list. Unknown names are collected
 * for reporting.
 */
using System;
using System.Collections.Generic;

namespace CalteZa.Common
{
    public class ValidateSwitch
    {
        /// <summary>
        /// Each key is lower-cased before the lookup, so the switches list must hold lower-case
        /// names. Unknown names are appended to invalidSwitch, which is never cleared here.
        /// </summary>
        public static bool Validate(List<string> switches, Arguments arguments, ref List<string> invalidSwitch)
        {
            bool bAllValid = true;

            // With no named arguments there is nothing to check, and invalidSwitch is left
            // untouched.
            if (arguments.Named.Count == 0)
                return true;

            foreach (string key in arguments.Named.Keys)
            {
                var lower = key.ToLower();

                if (!switches.Contains(lower))
                {
                    invalidSwitch.Add(lower);
                    bAllValid = false;
                }
            }

            return bAllValid;
        }
    }
}
