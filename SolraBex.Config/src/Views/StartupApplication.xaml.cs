using System.Windows;

namespace Views
{
    public sealed partial class StartupApplication : Application
    {
    }
}
