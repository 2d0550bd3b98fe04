/*
 * Stand-in for the mod menu library's customisation API: only the call the add-on makes. It keeps
 * the entries a plug-in hides, which the library's page would then leave out.
 */
using System.Collections.Generic;
using BepInEx.Configuration;

namespace ModMenu.Api
{
    public static class ModMenuCustomisation
    {
        public static readonly HashSet<ConfigEntryBase> Hidden = new HashSet<ConfigEntryBase>();

        public static void HideEntries(IEnumerable<ConfigEntryBase> entries)
        {
            foreach (var e in entries) Hidden.Add(e);
        }
    }
}
