namespace PrepTracer {
    /// <summary>
    /// The job MainForm does, named on the command line.
    /// </summary>
    public enum ExecutionOptions {
        ADD,
        REMOVE,
        INSTALLEXTENSION
    }
}
