namespace Library
{
    /// <summary>
    /// This is passed unchanged to DoForm as its first argument.
    /// </summary>
    public enum ProdFormMode
    {
        StoreNone   = 0,
        StoreLocal  = 1,
        StoreRemote = 2,
        Create      = StoreNone,
        New         = StoreNone,
        Edit        = StoreLocal,
        View        = StoreRemote,
        Competitor  = StoreRemote
    }
}
