namespace MinoNia.Shared.Dto
{
    /// <summary>
    /// EditingSessionResult.Result values that the server and the app agree on. An empty reply
    /// reads as 0, so success is not 0.
    /// </summary>
    public static class Response
    {
        public const int SaveOk = 1;
    }
}
