namespace ZalsaVel.Utility
{
    /// <summary>
    /// Languages the application's phrases can be shown in.
    /// </summary>
    public enum Language
    {
        Afrikaans,
        English
    }
}
