using System.Linq;

namespace DordaLor.Tracer.TracerExtensions
{
    /// <summary>
    /// used to display an object with a custom text in a combobox to allow the user to select one
    /// </summary>
    public class ListObjectItem
    {
        /// <summary>
        /// The object handed back when this entry is selected in the list.
        /// </summary>
        public object Value { get; private set; }
        /// <summary>
        /// Holds the same text as the display string given to the constructor.
        /// </summary>
        public string Name { get; private set; }
        private readonly string _display;

        #region Ctor
        /// <summary>
        /// Ctor to create the item
        /// </summary>
        /// <param name="Display">to be shown on the combobox</param>
        /// <param name="ObjectValue">the custom object value to use</param>
        public ListObjectItem(string Display, object ObjectValue)
        {
            _display = Display;
            Value = ObjectValue;
            Name = Display;
        }
        #endregion

        /// <summary>
        /// return the display string from above
        /// </summary>
        public override string ToString()
        {
            return _display;
        }
    }
}
