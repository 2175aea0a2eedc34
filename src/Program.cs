/*
 * Starts WPF on an STA thread with MainWindow2 as its window.
 */
using System;

namespace App
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            new System.Windows.Application().Run(new MainWindow2());
        }
    }
}
