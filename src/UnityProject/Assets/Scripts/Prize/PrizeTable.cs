/*
 * Holds a settable list of prize definitions, which starts out null.
 */
using UnityEngine;

public class PrizeTable
{
    public PrizeTable()
    {
    }

    public System.Collections.Generic.List<PrizeDefinition> Prizes { get; set; }
}
