/*
 * Implements IPropertyAccess over the in-memory component library. Callers read and write string
 * property values by component key and property name, and each write raises PropertyChange and
 * notifies the component's process flow controller. Ganged components stay in step through their
 * AliasOf and HasAlias properties: a write to an alias is redirected to its master, then fanned
 * out to every component whose AliasOf names that master. Batched edits between
 * BeginUpdate(component) and EndUpdate suppress per-write controller calls and instead call
 * UpdateComponent once per queued component. Several interface members return fixed values or do
 * nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

using CalteZa.Gde;
using CalteZa.Common;

namespace ControlConsole
{
    public class PropertyAccess : IPropertyAccess
    {
        #region Private Member Data

        /// <summary>
        /// Components whose controllers get UpdateComponent at EndUpdate, including aliases of
        /// those passed to BeginUpdate; kept free of duplicates.
        /// </summary>
        private List<string> propertyUpdatesInProgressList = new List<string>();

        ProcessFlowControllerManager pfcMgr;
        ComponentLibrary library;
        bool _runMode = false;

        string componentLibraryDir;
        string dllDir;
        string helpDir;
        string baseDir;
        /// <summary>
        /// While true, between BeginComponentUpdates and EndComponentUpdates, SetPropertyValue
        /// still stores values and raises events but does not call the controller.
        /// </summary>
        bool componentUpdateOnly;
        /// <summary>
        /// Set by BeginUpdate and cleared by EndUpdate; it suppresses controller calls in
        /// SetPropertyValue the same way componentUpdateOnly does.
        /// </summary>
        bool propertyUpdatesInProgress;

        /// <summary>
        /// Re-entrancy guard for alias handling: while true, SetPropertyValue does not redirect an
        /// alias to its master, does not fan out to aliases and does not call the controller.
        /// </summary>
        bool settingAliasComponents;

        /// <summary>
        /// Property-window status of single properties, keyed "component.property".
        /// </summary>
        private List<string> readOnlyProperties = new List<string>();
        /// <summary>
        /// Same keying as readOnlyProperties; only set membership, with no check that the component
        /// or property exists.
        /// </summary>
        private List<string> hiddenProperties = new List<string>();

        /// <summary>
        /// True only while FireAllPFCs runs; it is reset on both normal and exceptional exit.
        /// </summary>
        public bool RunningFireAllPFC = false;
        #endregion

        #region Constructor
 
        /// <summary>
	    /// PropertyAccess constructor for creating instance of class.
	    /// </summary>
	    /// <param name="dir">A string representation of the script directory path.</param>
        public PropertyAccess(string dir)
        {
            _runMode = false;
            componentLibraryDir = Path.Combine(dir, "ComponentLibrary");
            dllDir = Path.Combine(dir, "DLLs");
            helpDir = Path.Combine(dir, "Help");
            baseDir = dir;
            // Loads every component folder under <dir>/ComponentLibrary at construction; a missing
            // folder leaves the library empty.
            library = new ComponentLibrary(componentLibraryDir);
            // The manager receives this object, so each controller it loads can read and write
            // properties back through it.
            pfcMgr = new ProcessFlowControllerManager(dllDir, this);
        }

        public PropertyAccess(string dir, SerializableSortedDictionary<string, CCComponent> compLib)
        {
            _runMode = false;
            componentLibraryDir = Path.Combine(dir, "ComponentLibrary");
            dllDir = Path.Combine(dir, "DLLs");
            helpDir = Path.Combine(dir, "Help");
            baseDir = dir;
            // Uses the supplied dictionary directly instead of reading the ComponentLibrary
            // folder; the other paths are still derived from dir.
            library = new ComponentLibrary(compLib);
            pfcMgr = new ProcessFlowControllerManager(dllDir, this);
        }

        #endregion
        #region Implementation of IPropertyAccess Interface

        /// <summary>
        /// Controls whether the framework operating mode is run or edit.
        /// </summary>
        public bool RunMode
        {
            set
            {
                // The field is set before the write, so the Model.RunEditMode read path, which
                // answers from _runMode, already matches. If no component is keyed "Model",
                // SetPropertyValue still raises PropertyChange for it, unless CCDEBUG is set, in
                // which case it throws.
                _runMode = value;
                SetPropertyValue("Model", "RunEditMode", _runMode ? "Run" : "Edit");
            }
            get
            {
                return _runMode;
            }
        }

        /// <summary>
        /// Builds &lt;dir&gt;/Help/&lt;ComponentName&gt;/&lt;HelpFile&gt; and returns empty for an
        /// unknown key; unlike TryGetHelpFile, it does not check HelpFile for emptiness.
        /// </summary>
        public string GetHelpFile(string component)
        {
            CCComponent c;
            if (!library.Components.TryGetValue(component, out c))
            {
                return string.Empty;
            }
            return Path.Combine(helpDir, c.ComponentName, c.HelpFile);
        }

        public bool TryGetHelpFile(string component, out string value)
        {
            value = string.Empty;
            CCComponent c;
            if (library.Components.TryGetValue(component, out c))
            {
                if (string.IsNullOrEmpty(c.HelpFile))
                {
                    return false;
                }
                else
                {
                    value = Path.Combine(helpDir, c.ComponentName, c.HelpFile);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// This gets the script directory.
        /// </summary>
        /// <returns>Return the stored script directory path.</returns>
        public string GetBaseDir()
        {
            return baseDir;
        }

        /// <summary>
        /// Returns null, not an empty list, both for an unknown component and for one with no
        /// PopupDlls entries.
        /// </summary>
        public List<string> GetPopupDllIDList(string component)
        {
            CCComponent c;
            if (!library.Components.TryGetValue(component, out c))
            {
                return null;
            }

            List<string> ids = new List<string>();
            foreach (PopupDllFile pfile in c.PopupDlls)
            {
                ids.Add(pfile.Id);
            }
            return (ids.Count > 0) ? ids : null;
        }

        /// <summary>
        /// A non-empty PopupDll takes precedence; otherwise the first PopupDlls entry is used,
        /// because the loop returns on its first pass. Paths resolve under &lt;dir&gt;/DLLs.
        /// </summary>
        public string GetPopupDll(string component)
        {
            CCComponent c;
            if (!library.Components.TryGetValue(component, out c))
            {
                return string.Empty;
            }
            if (String.IsNullOrEmpty(c.PopupDll))
            {
                foreach (PopupDllFile pfile in c.PopupDlls)
                {
                    return Path.Combine(dllDir, pfile.PopupDll);
                }
                return String.Empty;
            }

            return Path.Combine(dllDir, c.PopupDll);
        }

        /// <summary>
        /// Ids are compared with ==, so matching is exact and case-sensitive; the first entry with
        /// that id wins.
        /// </summary>
        public string GetPopupDll(string component, string id)
        {
            CCComponent c;
            if (!library.Components.TryGetValue(component, out c))
            {
                return string.Empty;
            }
            foreach (PopupDllFile pfile in c.PopupDlls)
            {
                if (pfile.Id == id)
                {
                    return Path.Combine(dllDir, pfile.PopupDll);
                }
            }
            return String.Empty;
        }

        /// <summary>
        /// Same selection rule as GetPopupDll(string); returns false for an unknown component or
        /// when there is neither a PopupDll nor any PopupDlls entry.
        /// </summary>
        public bool TryGetPopupDll(string component, out string value)
        {
            value = string.Empty;
            CCComponent c;
            if (library.Components.TryGetValue(component, out c))
            {
                if (string.IsNullOrEmpty(c.PopupDll))
                {
                    foreach (PopupDllFile pfile in c.PopupDlls)
                    {
                        value = Path.Combine(dllDir, pfile.PopupDll);
                        return true;                        
                    }
                    return false;                   
                }
                else
                {
                    value = Path.Combine(dllDir, c.PopupDll);
                    return true;
                }
            }
            return false;
        }

        public bool TryGetPopupDll(string component, string id, out string value)
        {
            value = string.Empty;
            CCComponent c;
            if (library.Components.TryGetValue(component, out c))
            {
                foreach (PopupDllFile pfile in c.PopupDlls)
                {
                    if (pfile.Id == id)
                    {
                        value = Path.Combine(dllDir, pfile.PopupDll);
                        return true;
                    }
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Picks the text by the same rule as GetPopupDll(string), so it belongs to the same entry
        /// as the returned DLL: component-level PopupText when PopupDll is set, otherwise the first
        /// entry's text.
        /// </summary>
        public string GetPopupText(string component)
        {
            CCComponent c;
            if (!library.Components.TryGetValue(component, out c))
            {
                return string.Empty;
            }
            if (string.IsNullOrEmpty(c.PopupDll))
            {
                foreach (PopupDllFile pfile in c.PopupDlls)
                {
                    return pfile.PopupText;
                }
                return String.Empty;
            }
            return c.PopupText;
        }

        public string GetPopupText(string component, string id)
        {
            CCComponent c;
            if (!library.Components.TryGetValue(component, out c))
            {
                return string.Empty;
            }
            foreach (PopupDllFile pfile in c.PopupDlls)
            {
                if (pfile.Id == id)
                {
                    return pfile.PopupText;
                }
            }
            return String.Empty;
        }

        public void BeginComponentUpdates()
        {
            componentUpdateOnly = true;
        }

        public void EndComponentUpdates()
        {
            componentUpdateOnly = false;
        }

        public object GetComponent(string component)
        {
            CCComponent c;
            if (!library.Components.TryGetValue(component, out c))
            {
                return null;
            }
            // Returns the stored object itself, so changes made through it affect the library
            // directly.
            return c;
        }

        public object GetAllComponents()
        {
            // Returns the live dictionary, not a copy.
            return library.Components;
        }

        /// <summary>
        /// Replaces only an existing entry whose key equals the component's InstanceId and never
        /// adds one; a component whose key differs from its InstanceId returns false.
        /// </summary>
        public bool SetComponent(object component)
        {
            CCComponent c = component as CCComponent;
            if (library.Components.ContainsKey(c.InstanceId))
            {
                library.Components[c.InstanceId] = c;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Model.RunEditMode is answered from _runMode with a case-insensitive match before any
        /// library lookup, so it works without a Model component. For a missing component or
        /// property it returns null, or throws when the CCDEBUG environment variable exists,
        /// whatever its value.
        /// </summary>
        public string GetPropertyValue(string component, string property)
        {
            if (component.ToUpper().Equals("MODEL") && property.ToUpper().Equals("RUNEDITMODE"))
            {
                return (_runMode == false) ? "Edit" : "Run";
            }
            
            CCComponent c;
            if (!library.Components.TryGetValue(component, out c))
            {
                if (Environment.GetEnvironmentVariable("CCDEBUG") != null)
                {
                    throw new Exception("Failed to get property:  " + property + ".  Component '" + component + "' does not exist.");
                }
                return null;
            }

            CCProperty p;
            if (!c.PropertyList.TryGetValue(property, out p))
            {
                if (Environment.GetEnvironmentVariable("CCDEBUG") != null)
                {
                    throw new Exception("Failed to set property:  "
                        + property + ".  Property '" + property + "' for component '" + component + "' does not exist.");
                }
                return null;
            }
            return p.Value;
        }

        /// <summary>
        /// Same lookup and error handling as GetPropertyValue(string, string); only the hexFormat
        /// formatting differs.
        /// </summary>
        public string GetPropertyValue(string component, string property, bool hexFormat)
        {
            if (component.ToUpper().Equals("MODEL") && property.ToUpper().Equals("RUNEDITMODE"))
            {
                return (_runMode == false) ? "Edit" : "Run";
            }
            
            CCComponent c;
            if (!library.Components.TryGetValue(component, out c))
            {
                if (Environment.GetEnvironmentVariable("CCDEBUG") != null)
                {
                    throw new Exception("Failed to get property:  " + property + ".  Component '" + component + "' does not exist.");
                }
                return null;
            }

            CCProperty p;
            if (!c.PropertyList.TryGetValue(property, out p))
            {
                if (Environment.GetEnvironmentVariable("CCDEBUG") != null)
                {
                    throw new Exception("Failed to set property:  "
                        + property + ".  Property '" + property + "' for component '" + component + "' does not exist.");
                }
                return null;
            }

            if (hexFormat)
            {
                switch (p.Type)
                {
                    case CCProperty.PropType.Int:
                        // Convert.ToInt32 throws on non-numeric text; "255" gives "0xFF", and a
                        // negative value prints as its 32-bit two's complement, so "-1" gives
                        // "0xFFFFFFFF".
                        int i = Convert.ToInt32(p.Value);
                        return String.Format("0x{0:X}", i);
                    case CCProperty.PropType.QFixed:
                        QFixed f = new QFixed(p.Value, p.QSize, p.QValue);
                        ulong u = f.ToULong();
                        // Each handled size keeps only the low QSize bits and pads to the digit
                        // count that width needs; for example, size 24 with u = 0x1234 gives
                        // "0x001234". Sizes 25 and 27, and any size not listed, return the stored
                        // text unchanged.
                        switch (p.QSize)
                        {
                            case 24:
                                u = u & 0xFFFFFF;
                                return String.Format("0x{0,6:X6}", u);
                            case 25:
                            case 27:
                                return p.Value;
                            case 26:
                                // Sizes 26 and 28 are masked to their own widths and padded to 7 digits.
                                u = u & 0x3FFFFFF;
                                return String.Format("0x{0,7:X7}", u);
                            case 28:
                                u = u & 0xFFFFFFF;
                                return String.Format("0x{0,7:X7}", u);
                            case 32:
                                u = u & 0xFFFFFFFF;
                                return String.Format("0x{0,8:X8}", u);
                        }
                        return p.Value;
                    case CCProperty.PropType.String:
                    case CCProperty.PropType.Float:
                    default:
                        return p.Value;
                }
            }
            else
            {
                return p.Value;
            }
        }

        /// <summary>
        /// Unlike GetPropertyValue, there is no Model.RunEditMode shortcut, no CCDEBUG exception
        /// and no colon stripping; failure shows only in the return value, with value left empty.
        /// </summary>
        public bool TryGetPropertyValue(string component, string property, out string value)
        {
            value = string.Empty;
            CCComponent c;
            if (!library.Components.TryGetValue(component, out c))
            {
                return false;
            }

            CCProperty p;
            if (c.PropertyList.TryGetValue(property, out p))
            {
                value = p.Value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Order: redirect an alias to its master, store on the master's property, raise
        /// PropertyChange under the caller's component name, fan out to the master's aliases, then
        /// notify the master's controller. Example: with A.AliasOf = "M" and M.HasAlias = "True",
        /// setting A.Gain to 3 stores M.Gain and raises (A, Gain, 3). It then sets Gain on every
        /// component whose AliasOf is M, A included, with the guard on. Finally it calls M's
        /// controller with (A, Gain, 3).
        /// </summary>
        public void SetPropertyValue(string component, string property, string value)
        {
            CCComponent c;
            if (!library.Components.TryGetValue(component, out c))
            {
                if (Environment.GetEnvironmentVariable("CCDEBUG") != null)
                {
                    throw new Exception("Failed to set property:  " + property + ".  Component '" + component + "' does not exist.");
                }
                // This fallback lets RunMode changes reach PropertyChange listeners when the
                // library has no Model component; listener exceptions are logged and swallowed.
                try
                {
                    if (component.Equals("Model"))
                    {
                        OnPropertyChange(this, new PropertyChangeEventArgs(component, property, value));
                    }
                }
                catch (Exception e)
                {
                    SDS_Debug.Print("SetPropertyValue Exception:  " + e.Message + "\n" + e.StackTrace);
                }
                return;
            }

            if (!settingAliasComponents)
            {
                // Skipped while the guard is on, so each alias write during fan-out lands on that
                // alias's own property object.
                if (IsAlias(c.InstanceId))
                {
                    c = GetAliasOfComponent(c.InstanceId);
                }
            }

            // Indexed properties??
            int iColon = property.IndexOf(':');
            // An indexed name such as "Gain:3" is reduced to "Gain", while a colon at position 0
            // stays part of the name; the event and the controller receive the stripped name.
            if (iColon > 0)
            {
                property = property.Substring(0, iColon);
            }

            CCProperty p;
            if (!c.PropertyList.TryGetValue(property, out p))
            {
                SDS_Debug.Print("Property not fuond in manifest, component:  " + component + ", property:  " + property + ".");
                if (Environment.GetEnvironmentVariable("CCDEBUG") != null)
                {
                    throw new Exception("Failed to set property:  " + property + ".  Property '" + property + "' for component '" + component + "' does not exist.");
                }
                return;
            }

            // When the component was redirected, p belongs to the master, so the alias's own value
            // is set only by the fan-out below.
            p.Value = value;
            OnPropertyChange(this, new PropertyChangeEventArgs(component, property, value));

            // Alias writes made during fan-out stop here, so neither they nor
            // ClearComponentGanging's writes reach any controller.
            if (settingAliasComponents)
            {
                return;
            }

            // Process ganged components
            if (HasAliases(c.InstanceId))
            {
                // The flag is reset even if an alias write throws.
                settingAliasComponents = true;
                try
                {
                    string aliasOf;
                    // Scans all components and matches on AliasOf, so aliases are found through
                    // their own property rather than through a stored list.
                    foreach (CCComponent alias in library.Components.Values)
                    {
                        if (TryGetPropertyValue(alias.InstanceId, "AliasOf", out aliasOf))
                        {
                            if (aliasOf == c.InstanceId)
                            {
                                SetPropertyValue(alias.InstanceId, property, value);
                            }
                        }
                    }
                }
                finally
                {
                    settingAliasComponents = false;
                }
            }

            // Now Fire the PFCs
            if (componentUpdateOnly || propertyUpdatesInProgress)
            {
                // Inside a batch, EndUpdate calls the controller later, once per queued component.
                return;
            }

            // May load the controller DLL on first use; after redirection the lookup uses the
            // master component.
            IProcessFlowController pfc = pfcMgr.GetProcessFlowController(c);

            if (pfc != null)
            {
                try
                {
                    // Controller exceptions are discarded, so a failing controller cannot abort a
                    // write that has already been stored and reported.
                    pfc.OnPropertyChanged(component, property, value, _runMode);
                }
                catch (Exception) { };
            }
        }

        /// <summary>
        /// Marks a batch as open and queues the component plus every component whose AliasOf names
        /// it, so EndUpdate updates aliases too. Calls do not nest: a single EndUpdate closes every
        /// BeginUpdate.
        /// </summary>
        public void BeginUpdate(string component)
        {
            propertyUpdatesInProgress = true;
            if (!propertyUpdatesInProgressList.Contains(component))
            {
                propertyUpdatesInProgressList.Add(component);
            }

            if (HasAliases(component))
            {
                settingAliasComponents = true;                
                string aliasOf;
                foreach (CCComponent c in library.Components.Values)
                {
                    if (TryGetPropertyValue(c.InstanceId, "AliasOf", out aliasOf))
                    {
                        if (aliasOf == component)
                        {
                            if (!propertyUpdatesInProgressList.Contains(c.InstanceId))
                            {
                                propertyUpdatesInProgressList.Add(c.InstanceId);
                            }
                        }
                    }
                }
                settingAliasComponents = false;
            }
        }

        public void BeginUpdate()
        {
            // We dont track changes to each individual component because we assume 
            // the whole system potentially is affected.  If this is not true could you 
            // optomize things here.
        }

        // We assume every object in this class is effected by changes to all the components.
        // Could optimize if it is cost prohibitive to update all the models during every endUpdate.
        public void EndUpdate()
        {
            // The flag is cleared before the controllers run, so writes they make through
            // SetPropertyValue call controllers immediately.
            propertyUpdatesInProgress = false;
            
            CCComponent c;
            foreach(string s in propertyUpdatesInProgressList)
            {
                if (library.Components.TryGetValue(s, out c))
                {
                    // Only controllers implementing IProcessFlowController2 get UpdateComponent,
                    // and queued names missing from the library are skipped. An exception from
                    // UpdateComponent propagates and leaves the queue uncleared.
                    IProcessFlowController prcFlwCntlr = pfcMgr.GetProcessFlowController(c);
                    IProcessFlowController2 pfc = prcFlwCntlr as IProcessFlowController2;

                    if (pfc != null)
                    {
                        SDS_Debug.Print(string.Format("{0} - Start Update Component - {1}",
                            DateTime.Now.ToString("HH:mm:ss tt"), s));
                        pfc.UpdateComponent(s, _runMode);
                        SDS_Debug.Print(string.Format("{0} - End Update Component - {1}",
                            DateTime.Now.ToString("HH:mm:ss tt"), s));
                    }                    
                }
            }
            propertyUpdatesInProgressList.Clear();
        }

        public bool HasComponent(string component)
        {
            CCComponent c;
            if (!library.Components.TryGetValue(component, out c))
            {
                return false;
            }
            return true;
        }

        public bool HasProperty(string component, string property)
        {
            CCComponent c;
            if (!library.Components.TryGetValue(component, out c))
            {
                return false;
            }

            CCProperty p;
            if (!c.PropertyList.TryGetValue(property, out p))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// An indexed name such as "Gain:3" is looked up as "Gain"; returns the enum name of the
        /// type, or null for an unknown component or property.
        /// </summary>
        public string GetPropertyType(string component, string property)
        {
            CCComponent c;
            if (!library.Components.TryGetValue(component, out c))
            {
                return null;
            }

            CCProperty p;
            int iColon = property.IndexOf(':');
            if (iColon > 0)
            {
                property = property.Substring(0, iColon);
            }
            if (!c.PropertyList.TryGetValue(property, out p))
            {
                return null;
            }
            return p.Type.ToString();
        }

        /// <summary>
        /// Indexes the library and property list directly, with no colon stripping or existence
        /// check, unlike the Try-based getters.
        /// </summary>
        public string GetPropertyMin(string component, string property)
        {
            CCComponent c = library.Components[component];
            return c.PropertyList[property].Min;
        }

        public string GetPropertyMax(string component, string property)
        {
            CCComponent c = library.Components[component];
            return c.PropertyList[property].Max;
        }

        public string GetPropertyDelta(string component, string property)
        {
            CCComponent c = library.Components[component];
            return c.PropertyList[property].Delta;
        }

        public void EnablePropertyWindow()
        {
            
        }

        public void DisablePropertyWindow()
        {
            
        }

        /// <summary>
        /// Returns -1 for an unknown component or property; an indexed name such as "Gain:3" is
        /// looked up as "Gain".
        /// </summary>
        public int GetQFixedSize(string component, string property)
        {
            CCComponent c;
            if (!library.Components.TryGetValue(component, out c))
            {
                return -1;
            }

            CCProperty p;
            int iColon = property.IndexOf(':');
            if (iColon > 0)
            {
                property = property.Substring(0, iColon);
            }
            if (!c.PropertyList.TryGetValue(property, out p))
            {
                return -1;
            }
            return p.QSize;
        }

        public int GetQFixedQValue(string component, string property)
        {
            CCComponent c;
            if (!library.Components.TryGetValue(component, out c))
            {
                return -1;
            }

            CCProperty p;
            int iColon = property.IndexOf(':');
            if (iColon > 0)
            {
                property = property.Substring(0, iColon);
            }
            if (!c.PropertyList.TryGetValue(property, out p))
            {
                return -1;
            }
            return p.QValue;
        }

        /// <summary>
        /// Looks up the fixed key "Framework" and returns that entry's InstanceId, which callers
        /// then use as the component key for property calls.
        /// </summary>
        public string GetFrameworkComponent()
        {
            CCComponent c;
            if (!library.Components.TryGetValue("Framework", out c))
            {
                throw new Exception("Failed to find framework component.");
            }
            return c.InstanceId;
        }

        /// <summary>
        /// This function returns the current sample rate of the framework.
        /// </summary>
        public string GetCurrentSampleRate()
        {
            // The property is expected to hold a name such as "48kHz"; a missing property yields
            // null, which the switch maps to the default.
            string rateStr = GetPropertyValue(GetFrameworkComponent(), "SampleRate");
            // Example: "96kHz" becomes 96000 and is returned as "96000"; any unlisted text,
            // including a plain number such as "48000", becomes "44100".
            int sRate =  ToInt32(rateStr);
            
            return sRate.ToString();
        }

        /// <summary>
        /// This function converts a sample rate name into its rate in Hz.
        /// </summary>
        /// <param name="value">A sample rate name such as "48kHz".</param>
        /// <returns>Returns the sample rate in Hz, or 44100 for an unknown name.</returns>
        public static int ToInt32(string value)
        {
            // Names match exactly and case-sensitively: "11kHz" maps to 11025, while "48KHZ" falls
            // to the default 44100.
            switch (value)
            {
                case "8kHz":
                    return 8000;
                case "11kHz":
                    return 11025;
                case "16kHz":
                    return 16000;
                case "22kHz":
                    return 22050;
                case "24kHz":
                    return 24000;
                case "32kHz":
                    return 32000;
                case "44.1kHz":
                    return 44100;
                case "48kHz":
                    return 48000;
                case "88.2kHz":
                    return 88200;
                case "96kHz":
                    return 96000;
                case "176.4kHz":
                    return 176400;
                case "192kHz":
                    return 192000;
                default:
                    return 44100;
            }
        }

        /// <summary>
        /// Calls UpdateComponent on the controller of every library component in enumeration order,
        /// so components sharing a ComponentName update the same controller once per instance.
        /// Components whose controller lacks IProcessFlowController2 are skipped, and the first
        /// exception stops the loop.
        /// </summary>
        public void FireAllPFCs()
        {
            RunningFireAllPFC = true;
            try
            {
                IProcessFlowController prcFlwCntlr;
                IProcessFlowController2 pfc;
                foreach (CCComponent c in library.Components.Values)
                {
                    prcFlwCntlr = pfcMgr.GetProcessFlowController(c);
                    pfc = prcFlwCntlr as IProcessFlowController2;
                    if (pfc != null)
                    {
                        SDS_Debug.Print(string.Format("{0} - Start Update Component - {1}, runmode: {2}",
                            DateTime.Now.ToString("HH:mm:ss tt"), c.InstanceId, true));
                        pfc.UpdateComponent(c.InstanceId, _runMode);
                        SDS_Debug.Print(string.Format("{0} - End Update Component - {1}, runmode: {2}",
                            DateTime.Now.ToString("HH:mm:ss tt"), c.InstanceId, true));
                    }
                }                
            }
            catch (Exception)
            {
                RunningFireAllPFC = false;
                throw;
            }
            RunningFireAllPFC = false;            
        }

        /// <summary>
        /// Returns the instance keys (InstanceId) of every component whose ComponentName matches
        /// exactly and case-sensitively, or an empty list when none match.
        /// </summary>
        public List<string> GetAllComponentNames(string componentName)
        {
            List<string> laneNames = new List<string>();
            foreach (CCComponent c in library.Components.Values)
            {
                if (c.ComponentName == componentName)
                {
                    laneNames.Add(c.InstanceId);
                }
            }
            return laneNames;
        }

        /// <summary>
        /// Hands formatting of the given value to the controller when it implements
        /// IProcessFlowController3; otherwise, or when that call throws, returns an empty string.
        /// </summary>
        public string GetPropertyHexValue(string component, string property, string value)
        {
            CCComponent c;
            if (!library.Components.TryGetValue(component, out c))
            {
                return String.Empty;
            }

            CCProperty p;
            int iColon = property.IndexOf(':');
            if (iColon > 0)
            {
                property = property.Substring(0, iColon);
            }
            if (!c.PropertyList.TryGetValue(property, out p))
            {
                return String.Empty;
            }

            IProcessFlowController prcFlwCntlr = pfcMgr.GetProcessFlowController(c);
            IProcessFlowController3 pfc3 = prcFlwCntlr as IProcessFlowController3;
            if (pfc3 != null)
            {
                try
                {
                    return  pfc3.GetHexValue(component, property, value);
                }
                catch (Exception) { };
            }
            return String.Empty;
        }

        public string GetComponentName(string component)
        {
            CCComponent c;
            if (!library.Components.TryGetValue(component, out c))
            {
                return string.Empty;
            }
            return c.ComponentName;
        }

        /// <summary>
        /// Regex.IsMatch finds the pattern anywhere in the key unless it is anchored, so "Eq"
        /// matches both "Eq1" and "PreEq"; an invalid pattern throws ArgumentException.
        /// </summary>
        public ArrayList FindComponentsMatching(string regex)
        {
            ArrayList names = new ArrayList();
            foreach (string s in library.Components.Keys)
            {
                if (Regex.IsMatch(s, regex))
                {
                    names.Add(s);
                }
            }
            return names;
        }

        /// <summary>
        /// Console components have no ports.
        /// </summary>
        public bool HasPort(string component, string portName)
        {
            return false;
        }

        public List<string> GetDelayProperties(string component)
        {
            return new List<string>();
        }

        public string GetPropertyDescription(string component, string property)
        {
            // Returns the property's type name as its description, with the same colon stripping
            // and null result for unknown names.
            return GetPropertyType(component, property);
        }

        /// <summary>
        /// Writes through direct indexing with no existence check, like GetPropertyMin.
        /// </summary>
        public void SetPropertyMin(string component, string property, string value)
        {
            CCComponent c = library.Components[component];
            c.PropertyList[property].Min = value;
        }

        public void SetPropertyMax(string component, string property, string value)
        {
            CCComponent c = library.Components[component];
            c.PropertyList[property].Max = value;
        }

        public void SetPropertyDelta(string component, string property, string value)
        {
            CCComponent c = library.Components[component];
            c.PropertyList[property].Delta = value;
        }

        /// <summary>
        /// The console has no encryption, so the string is returned as it is.
        /// </summary>
        public string Encrypt(string s)
        {
            return s;
        }

        /// <summary>
        /// Returns -1 for an unknown component or property, or a value that is not a number.
        /// </summary>
        public int GetEnumValue(string component, string property)
        {
            string value;
            int i;
            if (TryGetPropertyValue(component, property, out value) && int.TryParse(value, out i))
            {
                return i;
            }
            return -1;
        }

        public bool GetPropertyReadOnly(string component, string property)
        {
            return readOnlyProperties.Contains(component + "." + property);
        }

        /// <summary>
        /// Removing first keeps at most one entry per key, so repeated calls with true do not pile
        /// up duplicates.
        /// </summary>
        public void SetPropertyReadOnly(string component, string property, bool isReadonly)
        {
            readOnlyProperties.Remove(component + "." + property);
            if (isReadonly)
            {
                readOnlyProperties.Add(component + "." + property);
            }
        }

        public bool GetPropertyHidden(string component, string property)
        {
            return hiddenProperties.Contains(component + "." + property);
        }

        public void SetPropertyHidden(string component, string property, bool isHidden)
        {
            hiddenProperties.Remove(component + "." + property);
            if (isHidden)
            {
                hiddenProperties.Add(component + "." + property);
            }
        }

        /// <summary>
        /// Returns the same directory as GetBaseDir.
        /// </summary>
        public string GetCurrentDirectory()
        {
            return baseDir;
        }

        /// <summary>
        /// The console has no overlays or build configurations.
        /// </summary>
        public string GetCurrentOverlay()
        {
            return String.Empty;
        }

        public string GetCurrentConfiguration()
        {
            return String.Empty;
        }

        /// <summary>
        /// The console draws no component images.
        /// </summary>
        public void SetImage(string component, Bitmap bitmap)
        {
        }

        public void SetImage(string component, Image image)
        {
        }

        public void ShowPorts(string component)
        {
        }

        /// <summary>
        /// Only raises PropertyChange; the stored value is unchanged and no controller or alias is
        /// touched.
        /// </summary>
        public void ReportPropertyChange(string component, string property, string value)
        {
            OnPropertyChange(this, new PropertyChangeEventArgs(component, property, value));
        }

        /// <summary>
        /// Components are kept flat under their instance names, which are already full names.
        /// </summary>
        public string GetFullComponentName(string comp)
        {
            return comp;
        }

        public void WriteStateHelper()
        {
        }

        #endregion

        public event PropertyChangeHandler PropertyChange;

        /// <summary>
        /// The sender argument is not forwarded; listeners always receive this object as sender.
        /// </summary>
        public void OnPropertyChange(Object sender, PropertyChangeEventArgs data)
        {
            if (PropertyChange != null)
            {
                PropertyChange(this, data);
            }
        }

        /// <summary>
        /// Makes component the master of every other name in gangList, queues each one for a
        /// batched update, copies the master's values onto them, then runs EndUpdate, which calls
        /// UpdateComponent on each queued controller.
        /// </summary>
        public void SetComponentGanging(string component, string[] gangList)
        {
            // "True" is what HasAliases parses; without it, later writes to the master would not
            // fan out.
            SetPropertyValue(component, "HasAlias", true.ToString());
            SetPropertyValue(component, "IsGanged", true.ToString());

            // Set the gang list
            foreach (string g in gangList)
            {
                if (g != component)
                {
                    // The batch opens before the AliasOf write, so that write and the copies below
                    // do not call controllers one by one.
                    BeginUpdate(g);
                    SetPropertyValue(g, "AliasOf", component);
                }
            }

            // Define set aliases, not including addresses and offsets
            foreach (CCProperty p in library.Components[component].PropertyList.Values)
            {
                if (!p.Name.StartsWith("I2CAddress") &&
                    !p.Name.StartsWith("I2CLength") &&
                    !p.Name.StartsWith("DSPCoefBlockStart") &&
                    (p.Name != "AliasOf") &&
                    (p.Name != "HasAlias") &&
                    (p.Name != "TargetProcessor"))
                {
                    // Because each g now names the master in AliasOf, SetPropertyValue redirects
                    // the write to the master and fans it out to all of the master's aliases, not
                    // only g. Properties excluded above keep each member's own value.
                    foreach (string g in gangList)
                    {
                        if ((g != component) && HasProperty(g, p.Name))
                        {
                            SetPropertyValue(g, p.Name, p.Value);
                        }
                    }
                }
            }
            EndUpdate();
        }

        public void ClearComponentGanging(string component, string[] gangList)
        {
            settingAliasComponents = true;    // Suppress alias side effects
            try
            {
                // With the guard on, each write goes to g itself, does not fan out and returns
                // before reaching a controller; "None" and "False" are the values IsAlias and
                // HasAliases treat as not ganged.
                foreach (string g in gangList)
                {
                    SetPropertyValue(g, "HasAlias", false.ToString());
                    SetPropertyValue(g, "AliasOf", "None");
                    SetPropertyValue(g, "IsGanged", false.ToString());
                    SetPropertyValue(g, "ActiveGangList", "");
                }
            }
            finally
            {
                settingAliasComponents = false;
            }
        }


        /// <summary>
        /// Any AliasOf value other than "None" counts as an alias; a component without an AliasOf
        /// property is not one.
        /// </summary>
        bool IsAlias(string componentName)
        {
            string aliasOf;
            if (TryGetPropertyValue(componentName, "AliasOf", out aliasOf))
            {
                if (aliasOf != "None")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Indexes the library by the AliasOf text with no existence check, so that text must be a
        /// library key.
        /// </summary>
        CCComponent GetAliasOfComponent(string componentName)
        {
            string alias;
            if (TryGetPropertyValue(componentName, "AliasOf", out alias))
            {
                return library.Components[alias];
            }
            return null;
        }

        /// <summary>
        /// Boolean.Parse accepts "True" or "false" in any case and throws FormatException for other
        /// text; a missing HasAlias property means no aliases.
        /// </summary>
        bool HasAliases(string componentName)
        {
            string hasAliases;
            if (TryGetPropertyValue(componentName, "HasAlias", out hasAliases))
            {
                if (Boolean.Parse(hasAliases))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
