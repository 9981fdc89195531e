/*
 * Creates the main window at startup, starts its Monitor method on a background thread, and then
 * shows the window, so monitoring can begin before the window appears. Errors are reported in
 * message boxes.
 */
using System;
using System.Threading;
using System.Windows;

namespace RalvaRio
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        MainWindow mainWindow;
        protected override void OnStartup(StartupEventArgs e)
        {

            try
            {
                mainWindow = new MainWindow();
                mainWindow.MonThread = new Thread(() =>
                {
                    mainWindow.threadIsSleep = false;
                    mainWindow.requestSleep = true;
                    mainWindow.Monitor();
                });
                // A background thread does not keep the process alive, so the process can exit
                // while Monitor is still running.
                mainWindow.MonThread.IsBackground = true;
                mainWindow.MonThread.Start();
                mainWindow.Show();
            }
            catch (Exception ex)
            {
                // A failed start is reported, and the process ends instead of running on with no
                // window.
                MessageBox.Show("An unexpected error has occured, please report to admin: " + ex.Message, "Exception message", MessageBoxButton.OK, MessageBoxImage.Error);
                Shutdown();
            }
        }

        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                Exception myException = e.Exception;

                // Shows one message box for each exception in the InnerException chain. For
                // example, a wrapper exception with one cause gives two boxes. Anything thrown
                // while showing them is swallowed.
                while (myException != null)
                {
                    MessageBox.Show("An unexpected error has occured, please report to admin: " + myException.Message, "Exception message", MessageBoxButton.OK, MessageBoxImage.Error);
                    myException = myException.InnerException;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
