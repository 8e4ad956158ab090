/*
 * Bit flags for a find request; each is a distinct power of two, so options combine with bitwise
 * OR.
 */
using System;

namespace Obnevio.Workflow.ComponentModel.Find
{
    [Flags]
    public enum FindOptions
    {
        None = 0,
        FindByName = 0x00000001,
        FindByProperty = 0x00000002,
        FindByErrors = 0x00000004,
        FindByDesc = 0x00000008,
        /// <summary>
        /// FindByName | MatchCase, for example, is 0x11, or 17.
        /// </summary>
        MatchCase = 0x00000010,
        UseRegEx = 0x00000020,
        SearchUp = 0x00000040,
        AllActivities = 0x00000080,
        ConjunctiveSearch = 0x00000100,
    }
}
