/*
 * Stand-in for the STREPLAY replay plug-in: only what the add-on hooks. Active says whether a
 * replay is showing; Bind is where the replay view binds its HUD, which this stand-in has none of.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Streplay
{
    public static class ReplayPlayer
    {
        public static bool Active { get; set; }
    }

    public class HudReplay : MonoBehaviour
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Bind() { }
    }
}
