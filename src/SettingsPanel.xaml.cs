/*
 * Fills a language combo box from the files in resources/lang/, pairing each with a PNG image of
 * the same lowercase name, then selects the second entry and stores its upper-cased name in
 * MainWindow.lang. Later language changes are passed on to the main window's handler, and any
 * exception from that handler is swallowed. The reset combo box writes its selected item's Tag, as
 * an integer, into displayReset.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using static LANBEVIO.MainWindow;

namespace LANBEVIO
{
    /// <summary>
    /// Logique d'interaction pour SettingsPanel.xaml
    /// </summary>
    public partial class SettingsPanel : UserControl
    {
        private LanguageManager languageManager = new LanguageManager();

        private ObservableCollection<ComboBoxLangItem> _languages = new ObservableCollection<ComboBoxLangItem>();

        public ObservableCollection<ComboBoxLangItem> Languages
        {
            get { return _languages; } set { _languages = value; }
        }

        public SettingsPanel()
        {
            InitializeComponent();

            ImageSourceConverter imageConverter = new ImageSourceConverter();
            // The relative path resolves against the process's current directory, and GetFiles
            // does not promise an order, so the entry at index 1 depends on the file system.
            string[] languagesPath = Directory.GetFiles("resources/lang/");
            foreach (string path in languagesPath)
            {
                // Example: "resources/lang/fr.txt" becomes "fr", which is listed as "FR" with the
                // image "resources/fr.png".
                string lang = path.Replace("resources/lang/", "").Replace(".txt", "");
                Languages.Add(new ComboBoxLangItem() { LName = lang.ToUpper(), Picture = (ImageSource)imageConverter.ConvertFromString("resources/" + lang.ToLower() + ".png") });
            }

            languageSelect.ItemsSource = Languages;
            // Setting the index here fires languageSelect_SelectionChanged while the panel is still being
            // built. At least two language files must exist, or SelectedItem stays null and the
            // next line throws.
            languageSelect.SelectedIndex = 1;

            MainWindow.lang = (languageSelect.SelectedItem as ComboBoxLangItem).LName;
        }

        private void languageSelect_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // When MainWindow.mainWindow is null the change is not passed on, only logged.
                if (MainWindow.mainWindow != null) 
                MainWindow.mainWindow.languageSelect_SelectionChanged(sender, e); 
                else 
                    Console.WriteLine("k");
            }
            catch
            { }
        }

        private void displayReset_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A string Tag is parsed and a null Tag gives 0. A selected item that is not a
            // ComboBoxItem makes the cast yield null and throws.
            displayReset = Convert.ToInt32(((sender as System.Windows.Controls.ComboBox).SelectedItem as System.Windows.Controls.ComboBoxItem).Tag);
            Console.WriteLine(displayReset);
        }
    }
}
