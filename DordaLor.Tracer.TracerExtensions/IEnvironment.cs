namespace DordaLor.Tracer.TracerExtensions
{
    /// <summary>
    /// Further information about the measurement environment of a curve; the host fills it in.
    /// </summary>
    public interface IEnvironment
    {
    }
}
