/*
 * Dialogs a block shows to the person at the test station. There is no window system in a block
 * host, so a message box is written to the console and waits for Enter.
 */
using System;

namespace VelreFen.QuickStep.Common
{
    public static class QSForms
    {
        public static void ShowMessageBox(string text, string caption)
        {
            Console.WriteLine(caption + ": " + text + " Press Enter to continue.");
            Console.ReadLine();
        }
    }
}
