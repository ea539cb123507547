using System.Windows;

namespace NordaVex
{
    public partial class App : Application
    {
    }
}
