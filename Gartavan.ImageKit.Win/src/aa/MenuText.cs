namespace aa
{
    /// <summary>
    /// Getters of the hidden context-menu texts and the default font name. The strings are not part of
    /// this code base: each getter returns an empty string.
    /// </summary>
    internal static class MenuText
    {
        /// <summary>
        /// Each English getter has a local twin. Both return the same empty text, so picking one by
        /// culture changes nothing the caller sees.
        /// </summary>
        internal static string DeselectAllEnglish() { return string.Empty; }
        internal static string DeselectAllLocal() { return string.Empty; }
        internal static string SelectAllEnglish() { return string.Empty; }
        internal static string SelectAllLocal() { return string.Empty; }
        /// <summary>
        /// The getters with short code names also return string.Empty, never null, so their results
        /// can be joined or measured without a null check.
        /// </summary>
        internal static string avx() { return string.Empty; }
        internal static string avy() { return string.Empty; }
        internal static string avz() { return string.Empty; }
        internal static string awa() { return string.Empty; }
        internal static string awd() { return string.Empty; }
        internal static string awf() { return string.Empty; }
        internal static string awj() { return string.Empty; }
        internal static string awk() { return string.Empty; }
        internal static string awl() { return string.Empty; }
        internal static string awm() { return string.Empty; }
        internal static string ayv() { return string.Empty; }
        internal static string bjk() { return string.Empty; }
        internal static string bjl() { return string.Empty; }
        internal static string bjo() { return string.Empty; }
        internal static string bjp() { return string.Empty; }
        internal static string bjq() { return string.Empty; }
        internal static string bjr() { return string.Empty; }
        internal static string bjs() { return string.Empty; }
        internal static string bjt() { return string.Empty; }
        internal static string bju() { return string.Empty; }
        internal static string bjv() { return string.Empty; }
        internal static string bsh() { return string.Empty; }
        /// <summary>
        /// These names use non-Latin characters, some shaped like Latin letters. A call must spell
        /// them with the same characters, or the compiler finds no such member.
        /// </summary>
        internal static string ª() { return string.Empty; }
        internal static string µ() { return string.Empty; }
        internal static string º() { return string.Empty; }
        internal static string Έ() { return string.Empty; }
        internal static string Ή() { return string.Empty; }
        internal static string Ί() { return string.Empty; }
        internal static string Ό() { return string.Empty; }
        internal static string Ү() { return string.Empty; }
    }
}
