/*
 * Mode values passed to ProdForm.DoForm: create, edit or view.
 */
namespace Library
{
    public enum ProdFormMode
    {
        Create = 0,
        Edit   = 1,
        View   = 2
    }
}
