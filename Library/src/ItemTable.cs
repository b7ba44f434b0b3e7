/*
 * Keeps one process-wide Hashtable, null until some code assigns it.
 */
using System.Collections;

internal class ItemTable
{
    internal static Hashtable Items;
}
