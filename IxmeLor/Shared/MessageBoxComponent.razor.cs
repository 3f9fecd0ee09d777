/*
 * A plain data model for a message box with a title, a message, a background colour name and
 * labelled buttons. ClientKore sets one on MsgBox, with BgColor "warning", when a server call
 * fails.
 */
using Microsoft.AspNetCore.Components;
using System.Collections.Generic;
using System;

namespace IxmeLor.Shared
{
    public class MessageBoxClass
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string BgColor { get; set; } = "white";
        /// <summary>
        /// Maps each button label to a pair of a style name and an action to run.
        /// </summary>
        public Dictionary<string, (string,Action)> Buttons { get; set; }
        public MessageBoxClass(string _Title, string _Message)
        {
            Title = _Title;
            Message = _Message;
            // Every new box starts with a single "OK" button that has style "info" and a null
            // action.
            Buttons = new() { { "OK" , ("info", null) } };
        }
    }
}
