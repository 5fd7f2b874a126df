using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using CalteZa.Common;

namespace CalteZa.Common
{
    // A BindingList that supports sorting on several properties at once.  Numeric columns,
    // which are held as strings, are compared by their integer values.
    public class I2COverviewBindingListView<T> : System.ComponentModel.BindingList<T>, System.ComponentModel.IBindingListView where T : class
    {
        ListSortDescriptionCollection sortDescriptions;
        List<IComparer<T>> comparers;
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="I2COverviewBindingListView{T}"/> class.
        /// </summary>
        public I2COverviewBindingListView()
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="I2COverviewBindingListView{T}"/> class.
        /// </summary>
        /// <param name="list">The list.</param>
        public I2COverviewBindingListView(IList<T> list)
            : base(list)
        {
        }
        #endregion
        #region Overriden BindingList<T> Methods/Properties
        /// <summary>
        /// Gets a value indicating whether this instance supports searching.
        /// </summary>
        protected override bool SupportsSearchingCore
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Gets a value indicating whether this instance supports sorting.
        /// </summary>
        protected override bool SupportsSortingCore
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Sorts the list on a single property.
        /// </summary>
        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            this.ApplySort(new ListSortDescriptionCollection(new ListSortDescription[] { new ListSortDescription(prop, direction) }));
        }
        #endregion
        #region Sorting support
        /// <summary>
        /// Applies the sort specified.
        /// </summary>
        /// <param name="sorts">The sorts.</param>
        public void ApplySort(ListSortDescriptionCollection sorts)
        {
            List<T> items = this.Items as List<T>;
            if (items != null)
            {
                this.sortDescriptions = sorts;
                this.comparers = new List<IComparer<T>>();

                // Prepare the property descriptors that are used to sort
                foreach (ListSortDescription sort in sorts)
                {
                    // Internally hard-decide whether we sort by integer values or by property values.
                    switch (sort.PropertyDescriptor.Name)
                    {
                        case "InstanceId":
                        case "Description":
                        case "Processor":
                            comparers.Add(new PropertyComparer<T>(sort.PropertyDescriptor, sort.SortDirection));
                            break;

                        case "I2CAddress":
                        case "I2CLength":
                        case "CoefBlockStart":
                        case "DataBlockStart":
                        case "CoefBlockLength":
                        case "DataBlockLength":
                        case "HandlerFunction":
                        case "I2CBook":
                        case "I2CPage":
                        case "I2CRegister":
                            comparers.Add(new IntegerPropertyComparer<T>(sort.PropertyDescriptor, sort.SortDirection));
                            break;

                        default:
                            comparers.Add(new PropertyComparer<T>(sort.PropertyDescriptor, sort.SortDirection));
                            break;
                    }
                }

                // Do the sorting
                items.Sort(CompareValuesByProperties);
                this.ResetBindings();
            }
        }

        // Apply the default sort for the given target type.
        public void ApplyDefaultSort(Enums.TargetType target)
        {
            if (target == Enums.TargetType.AIC3x)
            {
                PropertyDescriptorCollection props = TypeDescriptor.GetProperties(typeof(I2CRow));
                PropertyDescriptor i2cAddressProp = props.Find("I2CAddress", true);
                this.ApplySort(new ListSortDescriptionCollection(new ListSortDescription[]{
                        new ListSortDescription(i2cAddressProp, ListSortDirection.Ascending) }));
            }
            else if (target == Enums.TargetType.AIC3xxx)
            {
                PropertyDescriptorCollection props = TypeDescriptor.GetProperties(typeof(I2CRow));
                PropertyDescriptor processorProp = props.Find("Processor", true);
                PropertyDescriptor sectionAddrProp = props.Find("CoefBlockStart", true);
                this.ApplySort(new ListSortDescriptionCollection(new ListSortDescription[]{
                        new ListSortDescription(processorProp, ListSortDirection.Ascending),
                        new ListSortDescription(sectionAddrProp, ListSortDirection.Ascending) }));
            }
        }


        private int CompareValuesByProperties(T x, T y)
        {
            if ((x == null))
            {
                if ((y != null))
                {
                    return -1;
                }
                return 0;
            }
            if ((y == null))
            {
                return 1;
            }
            foreach (IComparer<T> comparer in this.comparers)
            {
                int number = comparer.Compare(x, y);
                if ((number != 0))
                {
                    return number;
                }
            }
            return 0;
        }
        /// <summary>
        /// Removes the filter
        /// </summary>
        public void RemoveFilter()
        {
        }
        #endregion
        #region IBindingListView Members
        /// <summary>
        /// Filter - filtering is not supported, so this throws
        /// </summary>
        /// <value></value>
        public string Filter { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        ListSortDescriptionCollection IBindingListView.SortDescriptions
        {
            get { return this.sortDescriptions; }
        }

        bool IBindingListView.SupportsAdvancedSorting
        {
            get { return true; }
        }

        bool IBindingListView.SupportsFiltering
        {
            get { return false; }
        }
        #endregion
        #region IBindingList Members

        bool IBindingList.AllowNew
        {
            get { return false; }
        }

        bool IBindingList.AllowRemove
        {
            get { return false; }
        }
        #endregion
    }
}
