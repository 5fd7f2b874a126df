/*
 * Opens the AutoEQ editing dialog modally for one registered component, after checking that a
 * filter count is available and that the component's AutoEq property is not "Disabled". Two enums
 * list target-curve sources and speaker response file formats.
 */
using System;
using CalteZa.Gde;
using System.Windows.Forms;

namespace AutoEq_ns {

    public class BiQuadFilter : IPopUp {

        Form parent;
        String componentName;
        IPropertyAccess propAccess;
        int noOfFilters;

        public BiQuadFilter() {
        }
        /// <summary>
        /// Must be called before ShowPopUp, which uses all three values.
        /// </summary>
        public void Register(String componentName, IPropertyAccess propAccess, Form parent) {
            this.componentName = componentName;
            this.propAccess = propAccess;
            this.parent = parent;
        }
        public void ShowPopUp() {
            try {
                // An ArgumentException here is read as the count not being entered yet, and the
                // pop-up stops.
                noOfFilters = AutoEQ.NumberOfFilters;
            } catch (ArgumentException) {
                MessageBox.Show("Please enter the no of filters before selecting the filter popup");
                return;
            } catch (System.SystemException) {
                MessageBox.Show("Unknown exception occured");
                return;
            }
            String s;
            try {
                s = propAccess.GetPropertyValue(componentName, "AutoEq");
                if (s != null && !string.IsNullOrEmpty(s))
                {
                    // Only the exact value "Disabled" blocks; null, empty or other values go on to
                    // open the dialog.
                    if ("Disabled".Equals(s))
                    {
                        MessageBox.Show("Please Enable AutoEq property in property window.");
                        return;
                    }
                }
            } catch (Exception) {
                // Any failure reading the property stops the pop-up with no message.
                return;
            }
            AutoEQGUIForm GUIForm = new AutoEQGUIForm(componentName,propAccess, noOfFilters);
            GUIForm.ShowDialog(parent);
        }
    }
    public enum AutoEQTargetInput {
        ZeroCurve,
        UserCurve,
        SavedCurve

    }
    public enum SpeakerResponseFileFormat {
        ASR,
        CSV
    }
}
