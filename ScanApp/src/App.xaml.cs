using static Gartavan.ImageKit.Scan;
using ScanApp.Common;
using ScanApp.Properties;
using ScanApp.SubWindow;
using System.Diagnostics;
using System.Threading;
using System.Windows;

namespace ScanApp
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        private static Mutex mutex;

        protected override void OnStartup(StartupEventArgs e)
        {
            mutex = new Mutex(false, "CardScanApp");
            if (!mutex.WaitOne(0))
            {
                MessageWindow MW = new MessageWindow();
                MW.Title = ResourceMessages.titleAppMainRunning;
                MW.SetMessage(ResourceMessages.APP_PROGRESS_DENY_STARTDOUBLE);
                MW.ShowButton("OK");
                MW.btnOption.Width = 60;
                MW.ShowDialog();
                mutex.Close();
                mutex = null;
                Shutdown();
            }

            Process[] arrProcess = Process.GetProcessesByName("SAConfig");
            foreach (var process in arrProcess)
            {
                MessageBox.Show(ResourceMessages.APP_ERR_SACONFIG_RUNNING);
                Shutdown();
                break;
            }

            this.DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);
            // 非UI线程未捕获异常处理事件
            System.AppDomain.CurrentDomain.UnhandledException += new System.UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
        }

        /// <summary>
        /// 程序退出
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            // 释放互斥锁
            if (mutex != null)
            {
                mutex.ReleaseMutex();
                mutex.Close();
            }
        }

        /// <summary>
        /// UI线程未捕获异常处理事件（UI主线程)
        /// </summary>
        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            //处理完请把Handled属性设为True，否则程序仍会退出。
            e.Handled = true;
            MessageBoxResult result = Message.ShowMessageException(e.Exception);
            Shutdown();
        }

        /// <summary>
        /// 非UI线程未捕获异常处理事件(例如自己创建的一个子线程)
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, System.UnhandledExceptionEventArgs e)
        {
            MessageBoxResult result = Message.ShowMessageException((System.Exception)e.ExceptionObject);
            System.Environment.Exit(-1);      
        }
    }
}
