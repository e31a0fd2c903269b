namespace Gartavan.ImageKit
{
    /// <summary>
    /// Backed by ushort with explicit values, so each member keeps a fixed numeric code;
    /// renumbering or reordering members changes those codes.
    /// </summary>
    internal enum EpTwFiT : ushort
    {
        /// <summary>
        /// Film with dark corosses against a light background
        /// </summary>
        Posi = 0,
        /// <summary>
        /// Film with light crosses against a dark background
        /// </summary>
        Nega = 1,
        /// <summary>
        /// A transmissive scanner that scans reflective targets
        /// </summary>
        Reflective = 2,
        /// <summary>
        /// Value 3 sits between Reflective and ReflectiveDocument.
        /// </summary>
        BWNega = 3,
        /// <summary>
        /// Reflective document that conforms to ReflectionDocument.tgt in the ISO 12641 spec
        /// </summary>
        ReflectiveDocument = 4
    }
}
