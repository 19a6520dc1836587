/*
 * Pairs a display string with an integer ID for list and combo box items; ToString returns only
 * the string, so controls show the text while the ID stays with the item.
 */
using System;

namespace MyAccessProvider
{
    public class ListItem
    {
        string mValue;
        int mID;

        public ListItem()
        {
            mValue = String.Empty;
            mID = 0;
        }
        /// <summary>
        /// The ID keeps its default of 0 here.
        /// </summary>
        public ListItem(String strValue)
        {
            this.mValue = strValue;
        }
        public ListItem(String strValue, int intID)
        {
            this.mValue = strValue;
            this.mID = intID;
        }
        public int ID
        {
            set
            {
                this.mID = value;
            }
            get
            {
                return this.mID;
            }
        }
        public String Value
        {
            set
            {
                this.mValue = value;
            }
            get
            {
                return this.mValue;
            }
        }
        public override String ToString()
        {
            return this.mValue;
        }
    }
}
