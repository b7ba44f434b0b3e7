/*
 * Pairs a display name with an index key; matching uses only the key, and ToString returns the
 * name.
 */
namespace Library
{
    public class ProductItem
    {
        public string ProdName;
        public string ProdIndex;

        public ProductItem(string p_name, string p_index)
        {
            ProdName = p_name;
            ProdIndex = p_index;
        }

        public bool IsEqual(string p_index)
        {
            bool c = false;
            // Compare ignores case, so "ab1" matches "AB1".
            if (string.Compare(ProdIndex, p_index, true) == 0)
            {
                c = true;
            }
            return c;
        }

        public override string ToString()
        {
            return ProdName;
        }
    }
}
