namespace Velrilix.Library.Localization {
/// <summary>
/// What kind of data we are localizing for
/// </summary>
    public enum ELocalizedDataType
    {
        /// <summary>
        /// Kind of content being localized.
        /// </summary>
        Text,
        Image,
        Audio
    }
}
