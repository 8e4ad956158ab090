namespace Obnevio.Connection
{
    /// <summary>
    /// The version of the repository client library (LFSO) a connection is opened with. Each
    /// version has the names older code spells it with.
    /// </summary>
    public enum LfsoVersion
    {
        /// <summary>The newest library installed.</summary>
        Default = 0,

        Lfso80 = 800,
        LFSO800 = Lfso80,
        v800 = Lfso80,

        Lfso810 = 810,
        LFSO810 = Lfso810,
        V810 = Lfso810,
        v810 = Lfso810,

        Lfso82 = 820,
        Lfso820 = Lfso82,
        LFSO820 = Lfso82,
        v820 = Lfso82,

        LFSO821 = 821,
        v821 = LFSO821,

        Lfso83 = 830,
        Lfso830 = Lfso83,
        LFSO830 = Lfso83,
        v830 = Lfso83,

        LFSO90 = 900,
        LFSO900 = LFSO90,
        v900 = LFSO90,

        LFSO910 = 910,
    }
}
