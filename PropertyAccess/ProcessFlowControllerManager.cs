/*
 * Loads process flow controller assemblies on demand and caches one controller per ComponentName.
 * A Get call first checks the cache; if the component names a PfcDll, it loads that assembly from
 * the DLL directory, creates its controller type, hands it the shared IPropertyAccess so it can
 * call back, and stores it. Components that share a ComponentName therefore share one controller
 * instance. Controllers that also implement IProcessFlowController2 are recorded in a second
 * table, so GetProcessFlowController2 can return them directly.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using System.Collections;

using CalteZa.Gde;

namespace ControlConsole
{
    public class ProcessFlowControllerManager
    {
        string pfcDllDir;
        private IPropertyAccess pAccess;
        /// <summary>
        /// Keyed by ComponentName; values are IProcessFlowController instances.
        /// </summary>
        private Hashtable pfcTable = new Hashtable(10);
        /// <summary>
        /// Same key; holds the same controller again when it also implements
        /// IProcessFlowController2.
        /// </summary>
        private Hashtable pfc2Table = new Hashtable(10);
        private Hashtable initTable = new Hashtable(10);

        public ProcessFlowControllerManager(string dllDir, IPropertyAccess p)
        {
            pfcDllDir = dllDir;
            pAccess = p;
        }

        /// <summary>
        /// After clearing, the next Get call loads the DLL again and creates a fresh controller
        /// instance.
        /// </summary>
        public void ClearAll()
        {
            pfcTable.Clear();
            pfc2Table.Clear();
            initTable.Clear();
        }

        /// <summary>
        /// Throws when the DLL file is missing. Each type implementing IProcessFlowController is
        /// created through its public parameterless constructor; if several do, the last one
        /// created stays in the table. An exception inside a constructor arrives as
        /// TargetInvocationException and is rethrown as a plain Exception carrying only the inner
        /// message.
        /// </summary>
        internal void LoadAndStartPFC(CCComponent c)
        {       
            if (!File.Exists(Path.Combine(pfcDllDir, c.PfcDll)))
            {
                throw new Exception(String.Format("Error - Could not find {0}.", Path.Combine(pfcDllDir, c.PfcDll)));
            }

            Assembly pfcAssembly = Assembly.LoadFile(Path.Combine(pfcDllDir, c.PfcDll));
            if (pfcAssembly == null)
            {
                return;
            }

            foreach (Type modelType in pfcAssembly.GetTypes())
            {
                if (modelType.GetInterface("IProcessFlowController") != null)
                {
                    try
                    {
                        IProcessFlowController pfc = pfcAssembly.CreateInstance(modelType.FullName) as IProcessFlowController;
                        if (pfc == null)
                        {
                            // break ends the whole type scan, not just this type.
                            break;
                        }
                        // Registered before caching, so the controller can reach the property
                        // access as soon as any caller receives it.
                        pfc.RegisterPropertyAccess(pAccess);
                        pfcTable[c.ComponentName] = pfc;

                        if (modelType.GetInterface("IProcessFlowController2") != null)
                        {
                            try
                            {
                                IProcessFlowController2 pfc2 = pfcTable[c.ComponentName] as IProcessFlowController2;
                                if (pfc2 == null)
                                {
                                    pfc2Table[c.ComponentName] = null;
                                    break;
                                }
                                pfc2Table[c.ComponentName] = pfc2;
                            }
                            catch (TargetInvocationException tiEx1)
                            {
                                throw new Exception(tiEx1.InnerException.Message);
                            }
                        }
                    }
                    catch (TargetInvocationException ex)
                    {
                        throw new Exception(ex.InnerException.Message);
                    }
                }
            }
        }

        /// <summary>
        /// A component without PfcDll returns null and caches nothing. If loading finds no
        /// controller type, nothing is cached either, so the next call loads the assembly again.
        /// </summary>
        public IProcessFlowController GetProcessFlowController(CCComponent c)
        {
            if (c == null)
            {
                return null;
            }
            if (pfcTable.ContainsKey(c.ComponentName))
            {
                return pfcTable[c.ComponentName] as IProcessFlowController;
            }

            if (String.IsNullOrEmpty(c.PfcDll))
            {
                return null;
            }

            LoadAndStartPFC(c);
            if (pfcTable.ContainsKey(c.ComponentName) && pfcTable[c.ComponentName] != null)
            {
                return pfcTable[c.ComponentName] as IProcessFlowController;
            }
            return null;
        }

        public IProcessFlowController2 GetProcessFlowController2(CCComponent c)
        {
            if (c == null)
            {
                return null;
            }
            // A component already in pfcTable but absent from pfc2Table reads null from the
            // Hashtable indexer, so it returns null without reloading.
            if (pfc2Table.ContainsKey(c.ComponentName) || pfcTable.ContainsKey(c.ComponentName))
            {
                return pfc2Table[c.ComponentName] as IProcessFlowController2;
            }
            
            if (String.IsNullOrEmpty(c.PfcDll))
            {
                return null;
            }

            LoadAndStartPFC(c);
            if (pfc2Table.ContainsKey(c.ComponentName) && pfc2Table[c.ComponentName] != null)
            {
                return pfc2Table[c.ComponentName] as IProcessFlowController2;
            }
            return null;
        }
    }
}
