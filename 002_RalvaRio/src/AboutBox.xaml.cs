/*
 * Fills the about window's product and version text from this assembly's name and version after
 * the XAML content is built.
 */
using System.Reflection;
using System.Windows;

namespace RalvaRio
{
    /// <summary>
    /// Shows the program's name and version.
    /// </summary>
    public partial class AboutBox : Window
    {
        public AboutBox()
        {
            InitializeComponent();
            AssemblyName name = Assembly.GetExecutingAssembly().GetName();
            tb_product.Text = name.Name;
            tb_version.Text = "Version " + name.Version;
        }
    }
}
