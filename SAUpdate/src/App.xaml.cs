/*
 * Installs two last-chance exception handlers when the application starts. Exceptions on the UI
 * thread are marked handled, reported through Message.ShowMessageExeption, and then end in a
 * normal Shutdown. Exceptions from any other thread show the same dialog and then end the process
 * with exit code -1.
 */
namespace SAUpdate
{
    using SAUpdate.Common;    
    using System;
    using System.Windows;
    using System.Windows.Threading;

    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// 起動処理
        /// </summary>
        /// <param name="e"></param>
        protected override void OnStartup(StartupEventArgs e)
        {
            // UI-thread exceptions reach this handler first. Setting Handled keeps the process
            // alive long enough to show the dialog and shut down in order.
            this.DispatcherUnhandledException += App_DispatcherUnhandledException;
            // Exceptions from other threads arrive here instead, where they cannot be marked
            // handled. For that reason the handler ends the process itself.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }

        /// <summary>
        /// Dispatcher UnhandledException処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {            
            // UIスレッドで発生した例外を処理できるようにする
            e.Handled = true;

            MessageBoxResult result = Common.Message.ShowMessageExeption(e.Exception);
            // The one-argument overload shows an OK-only dialog, so OK is the result that triggers
            // shutdown in practice. Yes is accepted as well.
            if(result == MessageBoxResult.Yes || result == MessageBoxResult.OK)
            {
                this.Shutdown();
            }
        }

        /// <summary>
        /// CurrentDomain UnhandledException処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            MessageBoxResult result = Common.Message.ShowMessageExeption((Exception)e.ExceptionObject);
            // The process exits with -1 whichever button was pressed; the dialog result is
            // ignored.
            Environment.Exit(-1);
        }
    }
}
