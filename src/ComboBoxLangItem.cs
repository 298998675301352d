using System.Windows.Media;

namespace LANBEVIO
{
    /// <summary>
    /// One entry of the language selector: the language code and its flag.
    /// </summary>
    public class ComboBoxLangItem
    {
        public string LName { get; set; }
        public ImageSource Picture { get; set; }
    }
}
