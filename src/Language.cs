namespace LANBEVIO
{
    /// <summary>
    /// Language file keys that are looked up through nameof.
    /// </summary>
    public enum Language
    {
        PDF_DATE,
        PDF_USERNAME,
        PDF_SERIALNUM,
        PDF_MODEL,
        PDF_DEVICEID,
        PDF_HW,
        PDF_SW
    }
}
