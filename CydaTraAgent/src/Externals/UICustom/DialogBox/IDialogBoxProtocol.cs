/*
 * Enums for a dialog's button set and kind, and the result callback, which takes a nullable
 * integer result and a check-box flag that defaults to false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using NORSANEX;
using NORSANEX.Debugging;
using CydaTraAgent;
namespace Externals.UICustom.DialogBox {
    public enum DialogButtonsKind {
        NoButton = 0,
        OK = 1,
        YesNo = 2,
        YesNoCancel = 3,
        OKCancel = 4,
    }

    public enum DialogKind {
        Error = 0,
        Warning = 1,
        Information = 2,
        Question = 3,
    }

    public delegate void DialogResultDelegate(Int32? result, Boolean checkBoxValue = false);
}
