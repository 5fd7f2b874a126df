using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace CalteZa.Gde
{
    /// <summary>
    /// Supports communication with CCS or other host environments (such as Java GUI simulator).
    /// Supports communication with a specific GDE component in another applet.
    /// </summary>
    public interface IPropertyAccess
    {

        /// <summary>
        /// Return the specified component
        /// </summary>
        /// <param name="component">A string containing the full path to the component starting from the root</param>
        /// <returns>an object representing the component</returns>
        /// <remarks>
        ///    This returned value should NOT be cast to anything other than ARL.JLib.Gde.IComponent.
        ///    It is assumed that the underling IDE implementation implements this method to return
        ///    a wrapper object that implements the ARL.JLib.Gde.IComponent interface.
        /// </remarks>
        object GetComponent(string component);


        /// <summary>
        /// Return the root object used by the provider
        /// </summary>
        /// <returns>the root object used by the provider</returns>
        /// <remarks>
        ///    This returned value should NOT be cast to anything other than ARL.JLib.Gde.IComponent.
        ///    It is assumed that the underling IDE implementation implements this method to return
        ///    a wrapper object that implements the ARL.JLib.Gde.IComponent interface.
        /// </remarks>
        object GetAllComponents();


        /// <summary>
        /// Allows the framework to overide the specified component
        /// </summary>
        /// <param name="component">The "CompXmlWrapper" object containing all the formation about the component</param>
        /// <returns>true if the component was created and given to the XML Property Module, otherwise false</returns>
        bool SetComponent(object component);


        /// <summary>
        /// Return a specific piece of a component's data without valid data
        /// </summary>
        /// <param name="component">A string containing the full path to the component starting from the root</param>
        /// <param name="property">A string containing the name of the property</param>
        /// <returns>the value of the property named</returns>
        /// <remarks>
        /// Possibly throws NoSuchComponentException or NoSuchPropertyException
        /// </remarks>
        string GetPropertyValue(String component, String property);


        /// <summary>
        /// Return a specific piece of a component's data with option to get data without valid data
        /// </summary>
        /// <param name="component">A string containing the full path to the component starting from the root</param>
        /// <param name="property">A string containing the name of the property</param>
        /// <param name="hexFormat">A bool to allow getting the current property value without valid data</param>
        /// <returns>the value of the property named</returns>
        /// <remarks>
        /// Possibly throws NoSuchComponentException or NoSuchPropertyException
        /// </remarks>
        string GetPropertyValue(String component, String property, bool hexFormat);


        /// <summary>
        /// Return a specific piece of a component's data without throwing an error.  A return
        /// value is only expected for actual components, but will allow other object types such
        /// as signals to be requested.
        /// </summary>
        /// <param name="component">A string containing the full path to the component starting from the root</param>
        /// <param name="property">A string containing the name of the property</param>
        /// <param name="value">the value of the property named, or null otherwise</param>
        /// <returns>true if the requested property was found, otherwise, false</returns>
        bool TryGetPropertyValue(String component, String property, out string value);


        /// <summary>
        /// Set a specific piece of a component's data
        /// </summary>
        /// <param name="component">A string containing the full path to the component starting from the root</param>
        /// <param name="property">A string containing the name of the property</param>
        /// <param name="value">A string containing the new value of the property</param>
        /// <remarks>
        /// Possibly throws NoSuchComponentException or NoSuchPropertyException
        /// </remarks>
        void SetPropertyValue(String component, String property, String value);


        /// <summary>
        /// Get the list of components matching the regular expression
        /// </summary>
        /// <param name="regex">A string containing the regular expression to match</param>
        /// <returns>an arraylist of component names</returns>
        ArrayList FindComponentsMatching(String regex);


        /// <summary>
        /// Allows the startup tool to predefine an upcoming set of PropertySetters.
        /// Without calling beginUpdate and endUpdate around a batch of Property Setters, the
        /// client-server interaction will cause the startup tool to get an error when it
        /// attempts to set the sequence #ModuleName.PropertyName which isn't allowed due
        /// to the preceding # character.
        /// Note, this call does not validate the existence of the component
        /// </summary>
        /// <param name="component">A string specifying the component to perform a synchronized write on</param>
        void BeginUpdate(string component);


        /// <summary>
        ///  Allows the startup tool to group upcoming ModuleName.PropertyName = Value
        ///  statements for synchronized download.
        /// </summary>
        void BeginUpdate();


        /// <summary>
        /// Sends synchronized write messages
        /// </summary>
        void EndUpdate();


        /// <summary>
        /// Allows the caller object to determine if the specified component exists in the tree
        /// </summary>
        /// <param name="component">A string containing the full path to the component starting from the root</param>
        /// <returns>True if the component exists, otherwise false</returns>
        bool HasComponent(String component);


        /// <summary>
        /// Allows the caller object to determine if the specified component has the given port
        /// </summary>
        /// <param name="component">A string containing the full path to the component starting from the root</param>
        /// <param name="portName">A string containing the name of the port</param>
        /// <returns>True if the port exists, otherwise false</returns>
        bool HasPort(String component, String portName);


        /// <summary>
        /// Allows the caller object to determine if the specified component has the given property in the tree
        /// </summary>
        /// <param name="component">A string containing the full path to the component starting from the root</param>
        /// <param name="property">A string containing the name of the property</param>
        /// <returns>True if the propert exists, otherwise false</returns>
        bool HasProperty(String component, String property);


        /// <summary>
        /// Allows the caller object to gather a list of any property names that are "delay" properties
        /// </summary>
        /// <param name="component">A string containing the full path to the component starting from the root</param>
        /// <returns>a list of any property names that are "delay" properties</returns>
        List<string> GetDelayProperties(String component);


        /// <summary>
        /// Allows the caller object to gather a list of the types of property
        /// </summary>
        /// <param name="component">A string containing the full path to the component starting from the root</param>
        /// <param name="property">A string containing the name of the property</param>
        /// <returns>the list of the type of propeties</returns>
        String GetPropertyDescription(String component, String property);


        /// <summary>
        /// Returns the type of the property (int, string, hex, enum, etc)
        /// </summary>
        /// <param name="component">A string containing the full path to the component starting from the root</param>
        /// <param name="property">A string containing the name of the property</param>
        /// <returns>the type of the property (int, string, hex, enum, etc)</returns>
        String GetPropertyType(String component, String property);


        /// <summary>
        /// Returns the minimum value of the property, if the property is of type int or long; otherwise 0
        /// </summary>
        /// <param name="component">A string containing the full path to the component starting from the root</param>
        /// <param name="property">A string containing the name of the property</param>
        /// <returns>the minimum value</returns>
        String GetPropertyMin(string component, String property);


        /// <summary>
        /// Sets the minimum value of the property, if the property is of type int or long
        /// </summary>
        /// <param name="component">A string containing the full path to the component starting from the root</param>
        /// <param name="property">A string containing the name of the property</param>
        /// <param name="value">A string containing the minium value of the property</param>
        void SetPropertyMin(String component, String property, String value);


        /// <summary>
        /// Returns the maximum value of the property, if the property is of type int or long; otherwise 0
        /// </summary>
        /// <param name="component">A string containing the full path to the component starting from the root</param>
        /// <param name="property">A string containing the name of the property</param>
        /// <returns>the maximum value</returns>
        String GetPropertyMax(string component, String property);


        /// <summary>
        /// Sets the maximum value of the property, if the property is of type int or long
        /// </summary>
        /// <param name="component">A string containing the full path to the component starting from the root</param>
        /// <param name="property">A string containing the name of the property</param>
        /// <param name="value">A string containing the maximum value of the property</param>
        void SetPropertyMax(String component, String property, String value);


        /// <summary>
        /// Returns the value that is drops down when the user presses the up and down arrows for a specific property.
        /// Probably only makes sense for int and long properties
        /// </summary>
        /// <param name="component">A string containing the full path to the component starting from the root</param>
        /// <param name="property">A string containing the name of the property</param>
        /// <returns>the value that is drops down when the user presses the up and down arrows for a specific property</returns>
        String GetPropertyDelta(String component, String property);


        /// <summary>
        /// Sets the value that is added/subtracted when the user presses the up and down arrows for a specific property.
        /// Probably only makes sense for int and long properties
        /// </summary>
        /// <param name="component">A string containing the full path to the component starting from the root</param>
        /// <param name="property">A string containing the name of the property</param>
        /// <param name="value">A string containing the change value</param>
        void SetPropertyDelta(String component, String property, String value);


        /// <summary>
        /// Allows the provider to disable the subtree of property windows related to the invoking
        /// GDECanvas - used to support property windows that maintain hard state but do not need
        /// to listen to the tree, all the time.
        /// </summary>
        void EnablePropertyWindow();


        /// <summary>
        /// Allows the provider to disable the subtree of property windows related to the invoking
        /// GDECanvas - used to support property windows that maintain hard state but do not need
        /// to listen to the tree, all the time.
        /// </summary>
        void DisablePropertyWindow();


        /// <summary>
        /// Allows a caller to preform an encrypting function on a string (used for the MSP430 in v5 only)
        /// </summary>
        /// <param name="s">A string to be encrypted</param>
        /// <returns>the encrypted string</returns>
        string Encrypt(string s);


        /// <summary>
        /// Allows the GDE to pick up the enums in this GUI Composer file
        /// </summary>
        /// <param name="component">A string containing the full path to the component starting from the root</param>
        /// <param name="property">A string containing the name of the property</param>
        /// <returns>the enum values in this GUI Composer file</returns>
        int GetEnumValue(string component, string property);


        /// <summary>
        /// Allows the property to get the QFixed in this GUI Composer file
        /// </summary>
        /// <param name="component">A string containing the full path to the component starting from the root</param>
        /// <param name="property">A string containing the name of the property</param>
        /// <returns>the size of the field (4, 8, or 16)</returns>
        int GetQFixedSize(string component, string property);


        /// <summary>
        /// Allows the property to get the QFixed in this GUI Composer file
        /// </summary>
        /// <param name="component">A string containing the full path to the component starting from the root</param>
        /// <param name="property">A string containing the name of the property</param>
        /// <returns>the Q value (Number of integer bits)</returns>
        int GetQFixedQValue(string component, string property);


        /// <summary>
        /// Allows the property to get the readonly status
        /// </summary>
        /// <param name="component">A string containing the full path to the component starting from the root</param>
        /// <param name="property">A string containing the name of the property</param>
        /// <returns>the property is read only</returns>
        bool GetPropertyReadOnly(String component, String property);


        /// <summary>
        /// Allows the property to set the readonly status
        /// </summary>
        /// <param name="component">A string containing the full path to the component starting from the root</param>
        /// <param name="property">A string containing the name of the property</param>
        /// <param name="isReadonly">A bool to represent the property is read only</param>
        void SetPropertyReadOnly(String component, String property, bool isReadonly);


        /// <summary>
        /// Allows the property to get the hide in Properties status
        /// </summary>
        /// <param name="component">A string containing the full path to the component starting from the root</param>
        /// <param name="property">A string containing the name of the property</param>
        /// <returns>the property is hidden</returns>
        bool GetPropertyHidden(String component, String property);


        /// <summary>
        /// Allows the property to set the hide in Properties status
        /// </summary>
        /// <param name="component">A string containing the full path to the component starting from the root</param>
        /// <param name="property">A string containing the name of the property</param>
        /// <param name="isHidden">A bool to represent the property is hidden</param>
        void SetPropertyHidden(String component, String property, bool isHidden);


        /// <summary>
        /// Allows the framework to return the full path of the framework component
        /// </summary>
        /// <returns>the full path to the framework</returns>
        String GetFrameworkComponent();


        /// <summary>
        /// Allows the framework to return the current Directory  (actually the ProjectDir)
        /// </summary>
        /// <returns>the full path to the framework component</returns>
        String GetCurrentDirectory();


        /// <summary>
        /// Allows the framework to return the current SampleRate
        /// </summary>
        /// <returns>the current sample rate</returns>
        String GetCurrentSampleRate();


        /// <summary>
        /// Allows the framework to return the current Overlay
        /// </summary>
        /// <returns>the current overlay</returns>
        String GetCurrentOverlay();


        /// <summary>
        /// Allows the framework to return the current Configuration
        /// </summary>
        /// <returns>the current configuration</returns>
        String GetCurrentConfiguration();


        /// <summary>
        /// Allows the framework to set the image for the component
        /// </summary>
        /// <param name="component">the specified component</param>
        /// <param name="bitmap">the image</param>
        void SetImage(String component, Bitmap bitmap);
        /// <summary>
        /// Allows the framework to set the image for the component
        /// </summary>
        /// <param name="component">the specified component</param>
        /// <param name="image">the image</param>
        void SetImage(String component, Image image);


        /// <summary>
        /// Creates a zoom to code activity within the tool from the given component
        /// </summary>
        /// <param name="component">the specified component</param>
        void ShowPorts(string component);


        /// <summary>
        /// Allows a component to ask for the RTSC/IPP name from it's current baseclass.
        ///
        /// This method asks for the canonical path "FRAMEWORK.DEVICE.baseclass" so the IDE
        /// will remove the appropriate .c files and load the specific RTSC/IPP functions.
        /// This is necessary for watercooler type functions that call IPP routines since
        /// the addition of the fixed point watercooler (7.33).
        /// </summary>
        /// <param name="component">a full canonical component name for a component within this framework.</param>
        /// <returns>RTSC/IPP name or empty string</returns>
        string GetHelpFile(String component);

        /// <summary>
        /// Allows a component to ask for the RTSC/IPP name from it's current baseclass.
        ///
        /// This method asks for the canonical path "FRAMEWORK.DEVICE.baseclass" so the IDE
        /// will remove the appropriate .c files and load the specific RTSC/IPP functions.
        /// This is necessary for watercooler type functions that call IPP routines since
        /// the addition of the fixed point watercooler (7.33).
        /// </summary>
        /// <param name="component">A full canonical component name for a component within this framework.</param>
        /// <param name="value">the RTSC/IPP name or empty string</param>
        /// <returns> true if a GDE popup window is present, false otherwise</returns>
        bool TryGetHelpFile(String component, out string value);


        /// <summary>
        /// Gets the popup DLL ids for the specified component
        /// </summary>
        /// <param name="component">A full canonical component name for a component within this framework.</param>
        /// <returns> a list of ids for this component</returns>
        List<string> GetPopupDllIDList(string component);


        /// <summary>
        /// Gets the default popup DLL for the specified component
        /// </summary>
        /// <param name="component">A full canonical component name for a component within this framework.</param>
        /// <returns>the popup DLL for this component</returns>
        string GetPopupDll(String component);


        /// <summary>
        /// Gets the A popup DLL for the specified component for the provided id
        /// </summary>
        /// <param name="component">A full canonical component name for a component within this framework.</param>
        /// <param name="id">The id to retrieve</param>
        /// <returns>All of the file paths in a comma seperated list where the dll can be obtained.</returns>
        string GetPopupDll(String component, string id);


        /// <summary>
        /// Allows a component to ask for the popup dll name from it's current baseclass.
        /// </summary>
        /// <param name="component">A full canonical component name for a component within this framework.</param>
        /// <param name="value">All of the locations where popup dlls can be found in a comma seperated list</param>
        /// <returns> true if a GDE popup window is present, false otherwise</returns>
        bool TryGetPopupDll(String component, out string value);


        /// <summary>
        /// Allows a component to ask for a gde file in its core directory.
        /// </summary>
        /// <returns>the path to the bin directory of the provider (core directory)</returns>
        String GetBaseDir();


        /// <summary>
        /// Allows a component to ask for the popup dll for the provided id.
        /// </summary>
        /// <param name="component">A full canonical component name for a component within this framework.</param>
        /// <param name="id">the id of the profile</param>
        /// <param name="value">All of the locations where popup dlls can be found in a comma seperated list</param>
        /// <returns>a boolean if tryGetPopupDll successfully retrieves the desired path to the etector dll</returns>
        bool TryGetPopupDll(String component, string id, out string value);


        /// <summary>
        /// Allows a component to ask for the popup text of the invoking object
        /// </summary>
        /// <param name="component">the specified component</param>
        /// <returns>the desired popup text of the invoking component</returns>
        string GetPopupText(string component);


        /// <summary>
        /// Allows a component to ask for the desired popup text for the provided popup id.
        /// </summary>
        /// <param name="component">the specified component</param>
        /// <param name="id">the id of the desired popup</param>
        /// <returns>the desired popup text</returns>
        string GetPopupText(string component, string id);


        /// <summary>
        /// Allows an object (usually the root component ) to start grouping updates
        /// </summary>
        void BeginComponentUpdates();


        /// <summary>
        /// Allows an object (usually the root component ) to release the grouping of updates
        /// </summary>
        void EndComponentUpdates();


        /// <summary>
        /// Allows the framework to be alerted of changes separately from the property fields
        /// </summary>
        /// <param name="component">the specified component</param>
        /// <param name="property">the property being changed</param>
        /// <param name="value">the specified value</param>
        void ReportPropertyChange(String component, String property, String value);


        /// <summary>
        /// Allows the GDE to cause the framework to rewrite all defines (use with care!)
        /// </summary>
        void FireAllPFCs();


        /// <summary>
        /// Allows the framework to be to gather all the specified components
        /// </summary>
        /// <param name="componentName">the specified component</param>
        /// <returns>a list of component names whose path ends with the componentName parameter </returns>
        List<string> GetAllComponentNames(String componentName);


        /// <summary>
        /// Allows a component to ask for the hex value of the invoking object
        /// </summary>
        /// <param name="component">the component being queried</param>
        /// <param name="property">the property name being queried</param>
        /// <param name="value">the value of the property as a string</param>
        /// <returns>the hex value of the property</returns>
        string GetPropertyHexValue(String component, String property, String value);

        /// <summary>
        /// Returns the name of the component.   This may be the same as the readability
        /// name, but in the case where the IDE expects a wrapped component, it must return
        /// the name of the underlying GDE/GC Component.
        /// </summary>
        /// <param name="component">the component being queried</param>
        /// <returns>string of the Component Name</returns>
        string GetComponentName(string component);


        // Events
        /// <summary>
        /// Allows the framework to notify the GDE/GC of a changes to a specific property
        /// </summary>
        event PropertyChangeHandler PropertyChange;
        /// <summary>
        /// This member has the same signature as PropertyChangeHandler, so an implementation's
        /// method can be attached directly to a PropertyChange event of another provider, or called
        /// to pass a change on to its own subscribers. The interface does not say which of these an
        /// implementation does. Callers should not assume that calling it raises PropertyChange, or
        /// that it does nothing when there are no subscribers.
        /// </summary>
        void OnPropertyChange(object sender, PropertyChangeEventArgs data);


        /// <summary>
        /// Sets Gang List for a specific component
        /// </summary>
        /// <param name="component">A string containing the full path to the component starting from the root</param>
        /// <param name="gangList">A string list of properties to be set</param>
        void SetComponentGanging(string component, string[] gangList);


        /// <summary>
        /// Clears Gang List for unhandledPropertyChange
        /// </summary>
        /// <param name="component">A string containing the full path to the component starting from the root</param>
        /// <param name="gangList">A string list of properties to be set</param>
        void ClearComponentGanging(string component, string[] gangList);


        /// <summary>
        /// Gets the full component name from the specified component (full path + component name).
        /// </summary>
        /// <param name="comp">the specified component</param>
        /// <returns>string containing the full component name for the specified component</returns>
        string GetFullComponentName(string comp);


        /// <summary>
        /// This member takes no arguments and returns nothing, so any state it writes must come
        /// from the implementation itself. Callers get no result back and cannot tell whether
        /// anything was written.
        /// </summary>
        void WriteStateHelper();
    }

    /// <summary>
    /// The handler follows the usual sender and event data shape, so a method written for it can be
    /// attached to PropertyChange on any IPropertyAccess. The data argument carries the component,
    /// property and value strings, and a handler must not rely on any of them being non-null.
    /// </summary>
    public delegate void PropertyChangeHandler(object sender, PropertyChangeEventArgs data);

    /// <summary>
    /// EventArgs for PropertyChange event.
    /// </summary>
    public class PropertyChangeEventArgs : EventArgs
    {
        /// <summary>
        /// This is the path of the component whose property changed, in whatever form the raiser
        /// supplied. Nothing here checks that it is a full path from the root, so compare it with
        /// care against names from GetComponent or GetFullComponentName.
        /// </summary>
        public string ComponentName
        {
            get;
            // The setter is internal, so only code in this assembly can change the value after
            // construction. Handlers in other assemblies see it as read-only, but handlers in this
            // assembly can still modify the shared instance that later subscribers of the same
            // event will see.
            internal set;
        }


        /// <summary>
        /// This is the name of the changed property, as passed to the constructor. It is not
        /// checked against HasProperty, so it may name a property the component does not report.
        /// </summary>
        public string PropertyName
        {
            get;
            // Internal for the same reason as ComponentName. A handler outside this assembly
            // cannot rename the property before later subscribers run.
            internal set;
        }


        /// <summary>
        /// The new value is kept as a string, just as the interface passes every property value. A
        /// handler that needs a number must parse it, and must be ready for text that is not
        /// numeric or is out of range.
        /// </summary>
        public string Value
        {
            get;
            // Internal, so outside handlers cannot change the value that later subscribers of the
            // same event will receive.
            internal set;
        }


        /// <summary>
        /// The constructor is public, so any assembly can create these arguments, but once built
        /// only code in this assembly can change them. No argument is validated. Null or empty
        /// strings are stored as given, so every consumer must handle null in all three properties.
        /// </summary>
        public PropertyChangeEventArgs(string componentName, string propertyName, string value)
        {
            // The values are assigned in the same order as the parameters. If the order of the
            // parameters changes, callers that pass arguments by position will silently swap the
            // component and property names, because all three are strings and the compiler cannot
            // catch the mix-up.
            ComponentName = componentName;
            PropertyName = propertyName;
            // The value string is stored as given, with no trimming or conversion. A handler sees
            // exactly what the raiser passed in.
            Value = value;
        }
    }
}
