using System.Windows;

namespace LANBEVIO
{
    public partial class App : Application
    {
    }
}
