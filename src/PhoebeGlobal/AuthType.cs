namespace Com.Zenvalor.Phoebe.PhoebeGlobal
{
    /// <summary>
    /// Who may see an album, sent as its number.
    /// </summary>
    public enum AuthType { everybody, password, friend };
}
