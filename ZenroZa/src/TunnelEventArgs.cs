/*
 * Carries the details of one tunnel event to handlers: a Guid fixed at construction plus settable
 * name, description, reason, message, success flag and byte payload. Only Identifier is read-only
 * outside the class; the other members can be changed by any code in the assembly, handlers
 * included.
 */
using System;

internal class TunnelEventArgs : EventArgs
{
    private string name;

    private string description;

    private string reason;

    /// <summary>
    /// Held by reference; neither get nor set copies the array.
    /// </summary>
    private byte[] data;

    private string message;

    /// <summary>
    /// False until set.
    /// </summary>
    private bool success;

    internal Guid Identifier { get; private set; }

    internal string Name
    {
        get { return this.name; }
        set { this.name = value; }
    }

    internal string Description
    {
        get { return this.description; }
        set { this.description = value; }
    }

    internal string Reason
    {
        get { return this.reason; }
        set { this.reason = value; }
    }

    internal byte[] Data
    {
        get { return this.data; }
        set { this.data = value; }
    }

    internal string Message
    {
        get { return this.message; }
        set { this.message = value; }
    }

    internal bool Success
    {
        get { return this.success; }
        set { this.success = value; }
    }

    internal TunnelEventArgs(Guid identifier)
    {
        this.Identifier = identifier;
    }
}
