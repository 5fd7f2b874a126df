/*
 * Loads popup windows from plug-in assemblies, caches one per gui key with the tab it belongs to,
 * and passes their events on to the tab host. A popup implements IPopUp4 or IPopUp3. Every
 * dispatch tries IPopUp4 first, and an IPopUp3 popup is also handed an I2C object built from the
 * framework component's USBType, DefaultI2C and DeviceType properties. OpenPopUpGui shows a popup
 * and CreatePopUpGUI prepares it silently; each creates and subscribes the popup on first use
 * only. Popup events send the selected component back to the owning tab, refresh the Registers
 * tab, report errors, run files or open further popups in the same tab.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using CalteZa.Common;
using CalteZa.Gde;

namespace ControlConsole
{
    /// <summary>
    /// Owns every popup instance it creates and is the only subscriber it attaches to their events,
    /// so all event handling runs through the private handlers below.
    /// </summary>
    public class PopUpGUIManager
    {
        /// <summary>
        /// Keyed by the gui name passed to OpenPopUpGui or CreatePopUpGUI, so each gui has at most
        /// one instance. Nothing in this class removes entries, so a closed popup stays cached and
        /// later calls reuse it.
        /// </summary>
        Dictionary<string, PopUpType> popUps;
        /// <summary>
        /// Target of every event relay: tab calls, error display and file execution.
        /// </summary>
        ITabCallSupport tabSupport;
        IApplicationHelper cchelper;
        /// <summary>
        /// Passed to every ShowPopUp and SilentPopUp call and read for the I2C settings, including
        /// calls from CreatePopUpGUI, whose own pAccess argument is used only to locate the popup
        /// assembly.
        /// </summary>
        IPropertyAccess propAccess;

        /// <summary>
        /// Only stores its arguments and starts with an empty cache, so no assembly is loaded until
        /// a popup is first requested.
        /// </summary>
        public PopUpGUIManager(ITabCallSupport tcs, IApplicationHelper ihelper, IPropertyAccess pAccess)
        {
            popUps = new Dictionary<string, PopUpType>();
            tabSupport = tcs;
            cchelper = ihelper;
            propAccess = pAccess;
        }

        /// <summary>
        /// Closes each cached popup but leaves it in the dictionary, so a later open shows the same
        /// instance again.
        /// </summary>
        public void ClosePopups()
        {
            foreach (KeyValuePair<string, PopUpType> kv in popUps)
            {
                // IPopUp4 is tested first and the continue skips the IPopUp3 test, so an object
                // implementing both interfaces is closed once, through IPopUp4.
                IPopUp4 popup = kv.Value.PopUp as IPopUp4;
                if (popup != null)
                {
                    popup.ClosePopUp();
                    continue;
                }

                IPopUp3 ipopup = kv.Value.PopUp as IPopUp3;
                if (ipopup != null)
                {
                    ipopup.ClosePopUp();
                    continue;
                }
            }
        }

        /// <summary>
        /// Does nothing when gui is null, empty or not yet created, so callers can call it without
        /// checking first.
        /// </summary>
        public void Apply(String gui)
        {
            if ((popUps != null) && (!String.IsNullOrEmpty(gui)) && (popUps.ContainsKey(gui)))
            {
                IPopUp4 popup = popUps[gui].PopUp as IPopUp4;
                if (popup != null)
                {
                    popup.Apply();
                    return;
                }

                IPopUp3 ipopup = popUps[gui].PopUp as IPopUp3;
                if (ipopup != null)
                {
                    ipopup.Apply();
                    return;
                }
            }
        }


        /// <summary>
        /// A gui already in the cache is just shown again. Otherwise its assembly is loaded, the
        /// popup is cached under gui with tabName, its events are hooked, and then it is shown. If
        /// no assembly or matching type is found, nothing happens.
        /// </summary>
        public void OpenPopUpGui(string gui, string instanceName, string tabName)
        {
            if (popUps.ContainsKey(gui))
            {
                IPopUp4 popup = popUps[gui].PopUp as IPopUp4;
                if (popup != null)
                {
                    popup.ShowPopUp(instanceName, propAccess, cchelper);
                    return;
                }

                IPopUp3 ipopup = popUps[gui].PopUp as IPopUp3;
                if (ipopup != null)
                {
                    // IPopUp3 popups need an I2C interface built from the framework component's
                    // settings each time they are shown, rather than one stored with the popup.
                    string instance = propAccess.GetFrameworkComponent();
                    string usbType = propAccess.GetPropertyValue(instance, "USBType");
                    // int.Parse throws if DefaultI2C is missing or not an integer text, so a bad
                    // property stops the popup from being shown.
                    byte defaultI2C = (byte)int.Parse(propAccess.GetPropertyValue(instance, "DefaultI2C"));
                    string deviceType = propAccess.GetPropertyValue(instance, "DeviceType");
                    II2C i2c = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbType), defaultI2C, deviceType);

                    ipopup.ShowPopUp(instanceName, propAccess, i2c, cchelper);
                    return;
                }
            }
            else
            {
                // First request for this gui. The popup is looked up by instanceName and gui in
                // the manager's own property access.
                object popupobj = CreatePopUpInstance(gui, instanceName, propAccess);
                if (popupobj != null)
                {
                    IPopUp4 popup = popupobj as IPopUp4;
                    if (popup != null)
                    {
                        // Cached before its events are hooked and before it is shown, so an event
                        // raised during ShowPopUp already finds this popup's tab in the
                        // dictionary.
                        popUps.Add(gui, new PopUpType(tabName, popup));

                        // The delegate types select the IPopUp4 overloads of the handlers, which
                        // take an IPopUp4 sender.
                        popup.ChangesApplied += new ChangesApplied4Handler(PopupChangesApplied);
                        popup.ComponentChanged += new ComponentChanged4Handler(PopupComponentChanged);
                        popup.Error += new Error4Handler(PopupError);
                        popup.PopupClosing += new PopupClosing4Handler(PopupPopupClosing);
                        popup.RunConfig += new RunConfig4Handler(PopupRunConfig);
                        popup.OpenPopup += new OpenPopup4Handler(PopupOpenPopup);

                        // Reads the popup back from the cache and shows it through the same
                        // IPopUp4 and then IPopUp3 order as the cached path above.
                        popup = popUps[gui].PopUp as IPopUp4;
                        if (popup != null)
                        {
                            popup.ShowPopUp(instanceName, propAccess, cchelper);
                            return;
                        }

                        IPopUp3 ipopup = popUps[gui].PopUp as IPopUp3;
                        if (ipopup != null)
                        {
                            string instance = propAccess.GetFrameworkComponent();
                            string usbType = propAccess.GetPropertyValue(instance, "USBType");
                            byte defaultI2C = (byte)int.Parse(propAccess.GetPropertyValue(instance, "DefaultI2C"));
                            string deviceType = propAccess.GetPropertyValue(instance, "DeviceType");
                            II2C i2c = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbType), defaultI2C, deviceType);

                            ipopup.ShowPopUp(instanceName, propAccess, i2c, cchelper);
                            return;
                        }
                    }
                    else    //must be IPopUp3
                    {
                        // If the object implements neither interface it is not cached and nothing
                        // is shown.
                        IPopUp3 ipopup = popupobj as IPopUp3;
                        if (ipopup != null)
                        {
                            popUps.Add(gui, new PopUpType(tabName, ipopup));

                            // These delegate types select the IPopUp3 overloads of the handlers.
                            ipopup.ChangesApplied += new ChangesAppliedHandler(PopupChangesApplied);
                            ipopup.ComponentChanged += new ComponentChangedHandler(PopupComponentChanged);
                            ipopup.Error += new ErrorHandler(PopupError);
                            ipopup.PopupClosing += new PopupClosingHandler(PopupPopupClosing);
                            ipopup.RunConfig += new RunConfigHandler(PopupRunConfig);
                            ipopup.OpenPopup += new OpenPopupHandler(PopupOpenPopup);

                            // The cached object was stored through an IPopUp3 reference, but the
                            // IPopUp4 test still runs first, matching every other dispatch in this
                            // class.
                            popup = popUps[gui].PopUp as IPopUp4;
                            if (popup != null)
                            {
                                popup.ShowPopUp(instanceName, propAccess, cchelper);
                                return;
                            }

                            ipopup = popUps[gui].PopUp as IPopUp3;
                            if (ipopup != null)
                            {
                                string instance = propAccess.GetFrameworkComponent();
                                string usbType = propAccess.GetPropertyValue(instance, "USBType");
                                byte defaultI2C = (byte)int.Parse(propAccess.GetPropertyValue(instance, "DefaultI2C"));
                                string deviceType = propAccess.GetPropertyValue(instance, "DeviceType");
                                II2C i2c = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbType), defaultI2C, deviceType);

                                ipopup.ShowPopUp(instanceName, propAccess, i2c, cchelper);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as OpenPopUpGui but uses SilentPopUp, so the popup is prepared without being
        /// shown. pAccess is used only to find the assembly, while the popup itself gets the
        /// manager's own property access.
        /// </summary>
        public void CreatePopUpGUI(string gui, string instanceName, IPropertyAccess pAccess, string tabName)
        {
            if (popUps.ContainsKey(gui))
            {
                IPopUp4 popup = popUps[gui].PopUp as IPopUp4;
                if (popup != null)
                {
                    // Calling this for a cached gui repeats SilentPopUp on the existing instance
                    // instead of creating a new one.
                    popup.SilentPopUp(instanceName, propAccess, cchelper);
                    return;
                }

                IPopUp3 ipopup = popUps[gui].PopUp as IPopUp3;
                if (ipopup != null)
                {
                    string instance = propAccess.GetFrameworkComponent();
                    string usbType = propAccess.GetPropertyValue(instance, "USBType");
                    byte defaultI2C = (byte)int.Parse(propAccess.GetPropertyValue(instance, "DefaultI2C"));
                    string deviceType = propAccess.GetPropertyValue(instance, "DeviceType");
                    II2C i2c = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbType), defaultI2C, deviceType);

                    ipopup.SilentPopUp(instanceName, propAccess, i2c, cchelper);
                    return;
                }
            }
            else
            {
                // The caller's pAccess, not the field, decides which assembly is loaded for this
                // first creation.
                object popupobj = CreatePopUpInstance(gui, instanceName, pAccess);
                if (popupobj != null)
                {
                    IPopUp4 popup = popupobj as IPopUp4;
                    if (popup != null)
                    {
                        // As in OpenPopUpGui, caching comes before event hooking, so later
                        // OpenPopUpGui calls for this gui reuse the silently created instance.
                        popUps.Add(gui, new PopUpType(tabName, popup));

                        popup.ChangesApplied += new ChangesApplied4Handler(PopupChangesApplied);
                        popup.ComponentChanged += new ComponentChanged4Handler(PopupComponentChanged);
                        popup.Error += new Error4Handler(PopupError);
                        popup.PopupClosing += new PopupClosing4Handler(PopupPopupClosing);
                        popup.RunConfig += new RunConfig4Handler(PopupRunConfig);
                        popup.OpenPopup += new OpenPopup4Handler(PopupOpenPopup);

                        popup = popUps[gui].PopUp as IPopUp4;
                        if (popup != null)
                        {
                            popup.SilentPopUp(instanceName, propAccess, cchelper);
                            return;
                        }

                        IPopUp3 ipopup = popUps[gui].PopUp as IPopUp3;
                        if (ipopup != null)
                        {
                            string instance = propAccess.GetFrameworkComponent();
                            string usbType = propAccess.GetPropertyValue(instance, "USBType");
                            byte defaultI2C = (byte)int.Parse(propAccess.GetPropertyValue(instance, "DefaultI2C"));
                            string deviceType = propAccess.GetPropertyValue(instance, "DeviceType");
                            II2C i2c = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbType), defaultI2C, deviceType);

                            ipopup.SilentPopUp(instanceName, propAccess, i2c, cchelper);
                            return;
                        }
                    }
                    else   //must be IPopUp3
                    {
                        // An object with neither interface is dropped and not cached, so the next
                        // call will try to load the assembly again.
                        IPopUp3 ipopup = popupobj as IPopUp3;
                        if (ipopup != null)
                        {
                            popUps.Add(gui, new PopUpType(tabName, ipopup));

                            ipopup.ChangesApplied += new ChangesAppliedHandler(PopupChangesApplied);
                            ipopup.ComponentChanged += new ComponentChangedHandler(PopupComponentChanged);
                            ipopup.Error += new ErrorHandler(PopupError);
                            ipopup.PopupClosing += new PopupClosingHandler(PopupPopupClosing);
                            ipopup.RunConfig += new RunConfigHandler(PopupRunConfig);
                            ipopup.OpenPopup += new OpenPopupHandler(PopupOpenPopup);

                            popup = popUps[gui].PopUp as IPopUp4;
                            if (popup != null)
                            {
                                popup.SilentPopUp(instanceName, propAccess, cchelper);
                                return;
                            }

                            ipopup = popUps[gui].PopUp as IPopUp3;
                            if (ipopup != null)
                            {
                                string instance = propAccess.GetFrameworkComponent();
                                string usbType = propAccess.GetPropertyValue(instance, "USBType");
                                byte defaultI2C = (byte)int.Parse(propAccess.GetPropertyValue(instance, "DefaultI2C"));
                                string deviceType = propAccess.GetPropertyValue(instance, "DeviceType");
                                II2C i2c = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbType), defaultI2C, deviceType);

                                ipopup.SilentPopUp(instanceName, propAccess, i2c, cchelper);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns a new popup object or null. The assembly path comes from the instance-and-gui
        /// lookup first, then from the instance-only lookup. Null is returned when neither lookup
        /// finds a path or the assembly has no type implementing IPopUp4 or IPopUp3.
        /// </summary>
        private object CreatePopUpInstance(string gui, string instanceName, IPropertyAccess pAccess)
        {
            string dllPath;
            Assembly assembly;
            // The gui-specific path takes priority; the instance-wide path is used only when this
            // lookup returns false.
            if (pAccess.TryGetPopupDll(instanceName, gui, out dllPath))
            {
                assembly = Assembly.LoadFrom(dllPath);
                if (assembly == null)
                {
                    return null;
                }


                // Types are scanned in the order GetTypes returns them, and the first type
                // implementing either interface wins, even if a later type implements IPopUp4.
                // CreateInstance uses the type's public parameterless constructor.
                foreach (Type type in assembly.GetTypes())
                {
                    // GetInterface matches by interface name, so a type is accepted by its
                    // interface's name alone.
                    if (type.GetInterface("IPopUp4") != null)
                    {
                        return assembly.CreateInstance(type.FullName) as IPopUp4;
                    }
                    else if (type.GetInterface("IPopUp3") != null)
                    {
                        return assembly.CreateInstance(type.FullName) as IPopUp3;
                    }
                }
            }
            else if (pAccess.TryGetPopupDll(instanceName, out dllPath))
            {
                // Same loading and type scan as the gui-specific branch, applied to the
                // instance-wide assembly.
                assembly = Assembly.LoadFrom(dllPath);
                if (assembly == null)
                {
                    return null;
                }


                foreach (Type type in assembly.GetTypes())
                {
                    if (type.GetInterface("IPopUp4") != null)
                    {
                        return assembly.CreateInstance(type.FullName) as IPopUp4;
                    }
                    else if (type.GetInterface("IPopUp3") != null)
                    {
                        return assembly.CreateInstance(type.FullName) as IPopUp3;
                    }
                }
            }
            // Reached when no path was found or no type in the assembly matched.
            return null;

        }

        #region Popup Events

        /// <summary>
        /// Finds the sender's entry by reference to learn which tab opened it, then passes the
        /// closing data to that tab as its SelectedComponent. Only the first match is used.
        /// </summary>
        private void PopupPopupClosing(IPopUp4 sender, string data)
        {
            foreach (KeyValuePair<string, PopUpType> kv in popUps)
            {
                if (kv.Value.PopUp == sender)
                {
                    object obj = data;
                    // SendCallToTab takes the argument by ref, so the string is boxed into a local
                    // object first.
                    tabSupport.SendCallToTab(kv.Value.TabName, "SelectedComponent", ref obj);
                    break;
                }
            }
        }

        /// <summary>
        /// Errors from any popup go to the shared display, whatever tab the popup belongs to.
        /// </summary>
        private void PopupError(IPopUp4 sender, string data)
        {
            tabSupport.DisplayError(data);
        }

        /// <summary>
        /// Handled the same way as closing: the owning tab receives the data as its
        /// SelectedComponent.
        /// </summary>
        private void PopupComponentChanged(IPopUp4 sender, string data)
        {
            foreach (KeyValuePair<string, PopUpType> kv in popUps)
            {
                if (kv.Value.PopUp == sender)
                {
                    object obj = data;
                    tabSupport.SendCallToTab(kv.Value.TabName, "SelectedComponent", ref obj);
                    break;
                }
            }
        }

        /// <summary>
        /// Asks the Registers tab to refresh after a popup applies changes, with no argument. When
        /// the framework component's DeviceType is exactly "PCM51XX", no refresh is sent.
        /// </summary>
        private void PopupChangesApplied(IPopUp4 sender, string data)
        {
            string instance = propAccess.GetFrameworkComponent();
            string model = propAccess.GetPropertyValue(instance, "DeviceType");
            if (model == "PCM51XX")
            {
                return;
            }

            object obj = null;
            tabSupport.SendCallToTab("Registers", "Refresh", ref obj);
        }

        /// <summary>
        /// Only the file is passed on; sender and targetType are not used.
        /// </summary>
        private void PopupRunConfig(IPopUp4 sender, string targetType, string file)
        {
            tabSupport.ExecuteFile(file);
        }

        /// <summary>
        /// Opens the requested gui in the same tab as the popup that asked for it. The pAccess
        /// argument is not used, because OpenPopUpGui always uses the manager's own property
        /// access.
        /// </summary>
        private void PopupOpenPopup(IPopUp4 sender, string gui, string instanceName, IPropertyAccess pAccess)
        {
            foreach (KeyValuePair<string, PopUpType> kv in popUps)
            {
                if (kv.Value.PopUp == sender)
                {
                    // OpenPopUpGui may add to popUps while this loop is enumerating it. The break
                    // right after ends the loop before the enumerator moves again, because moving
                    // it after the dictionary changes would throw.
                    OpenPopUpGui(gui, instanceName, kv.Value.TabName);
                    break;
                }
            }
        }


        /// <summary>
        /// IPopUp3 counterpart of the closing handler, with the same tab lookup by reference.
        /// </summary>
        private void PopupPopupClosing(IPopUp3 sender, string data)
        {
            foreach (KeyValuePair<string, PopUpType> kv in popUps)
            {
                if (kv.Value.PopUp == sender)
                {
                    object obj = data;
                    tabSupport.SendCallToTab(kv.Value.TabName, "SelectedComponent", ref obj);
                    break;
                }
            }
        }

        /// <summary>
        /// Same shared error display as for IPopUp4 popups.
        /// </summary>
        private void PopupError(IPopUp3 sender, string data)
        {
            tabSupport.DisplayError(data);
        }

        /// <summary>
        /// Sends the data to the owning tab as its SelectedComponent, as the closing handler does.
        /// </summary>
        private void PopupComponentChanged(IPopUp3 sender, string data)
        {
            foreach (KeyValuePair<string, PopUpType> kv in popUps)
            {
                if (kv.Value.PopUp == sender)
                {
                    object obj = data;
                    tabSupport.SendCallToTab(kv.Value.TabName, "SelectedComponent", ref obj);
                    break;
                }
            }
        }

        /// <summary>
        /// Same "PCM51XX" check and Registers refresh as the IPopUp4 version.
        /// </summary>
        private void PopupChangesApplied(IPopUp3 sender, string data)
        {
            string instance = propAccess.GetFrameworkComponent();
            string model = propAccess.GetPropertyValue(instance, "DeviceType");
            if (model == "PCM51XX")
            {
                return;
            }

            object obj = null;
            tabSupport.SendCallToTab("Registers", "Refresh", ref obj);
        }

        /// <summary>
        /// As in the IPopUp4 version, only the file path is used.
        /// </summary>
        private void PopupRunConfig(IPopUp3 sender, string targetType, string file)
        {
            tabSupport.ExecuteFile(file);
        }

        /// <summary>
        /// The break after OpenPopUpGui is needed here for the same reason: the call may add a new
        /// entry to the dictionary being enumerated.
        /// </summary>
        private void PopupOpenPopup(IPopUp3 sender, string gui, string instanceName, IPropertyAccess pAccess)
        {
            foreach (KeyValuePair<string, PopUpType> kv in popUps)
            {
                if (kv.Value.PopUp == sender)
                {
                    OpenPopUpGui(gui, instanceName, kv.Value.TabName);
                    break;
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Cache entry pairing a popup with the tab that requested it. PopUp is typed object so one
    /// dictionary can hold both IPopUp4 and IPopUp3 instances, and handlers compare it to the
    /// sender by reference.
    /// </summary>
    public class PopUpType
    {
        public string TabName;
        public object PopUp;

        public PopUpType(string tab, object popup)
        {
            TabName = tab;
            PopUp = popup;
        }
    }
}
