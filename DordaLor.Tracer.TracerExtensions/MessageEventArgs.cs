/*
 * Event data that holds one text message, set by the constructor and changeable afterward through
 * its public setter.
 */
using System;

namespace DordaLor.Tracer.TracerExtensions
{
    public class MessageEventArgs : EventArgs
    {
        public MessageEventArgs(string Message)
            {
                this.Message = Message;
            }
        public string Message { get; set; }
    }
}
