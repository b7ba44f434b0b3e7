/*
 * Wraps any data object under a name, so displaying the item through ToString shows the name.
 */
namespace Library
{
    public class ProfileItem
    {
        public object ItemData;
        public string ItemName;

        public ProfileItem(string i_name, object i_data)
        {
            this.ItemName = i_name;
            this.ItemData = i_data;
        }

        public override string ToString()
        {
            return this.ItemName;
        }
    }
}
