/*
 * Keeps only one copy of the application running by holding a named system mutex for its lifetime,
 * and shows unhandled exceptions in a message box. OnStartup tries to take the mutex without
 * waiting, and OnExit releases it only if this instance got it. UI-thread exceptions may let the
 * application keep running, but any other unhandled exception ends the process.
 */
using ScanApp.Common;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace SAConfig
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Null after a failed acquisition, which tells OnExit not to release a mutex this instance
        /// never owned.
        /// </summary>
        private static Mutex mutex;

        protected override void OnStartup(StartupEventArgs e)
        {
            // Mutexオブジェクトを作成する
            mutex = new Mutex(false, "SAConfig");

            //ミューテックスの所有権を要求
            if (mutex.WaitOne(0, false) == false)
            {
                //ミューテックスは既に取得されていたので、アプリケーションを終了させる。
                mutex.Close();
                mutex = null;

                // アプリケーションを終了
                this.Shutdown();
            }

            this.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // オブジェクトを開放する
            if (mutex != null)
            {
                mutex.ReleaseMutex();
                mutex.Close();
            }
        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Marking it handled keeps the application running until the message is answered; it
            // then shuts down on OK (the message's only button) or Yes.
            e.Handled = true;

            MessageBoxResult result = Message.ShowMessageException(e.Exception);
            if (result == MessageBoxResult.Yes || result == MessageBoxResult.OK)
            {
                this.Shutdown();
            }
        }

        /// <summary>
        /// This event has no Handled flag, so the process is ended with exit code -1 once the
        /// message is dismissed.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Message.ShowMessageException((Exception)e.ExceptionObject);
            Environment.Exit(-1);
        }
    }
}
