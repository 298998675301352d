using System.Windows.Controls;

namespace LANBEVIO
{
    /// <summary>
    /// On/off switch of the panels; IsChecked holds its state.
    /// </summary>
    public class ToggleSwitch : CheckBox
    {
    }
}
