/// <summary>
/// Внутренний класс для отложенной обработки RPC пакетов.
/// </summary>
class ServerResponse
{
    /// <summary>
    /// Holds an error code and payload for later handling of an RPC reply.
    /// </summary>
    internal int error;
    internal object Payload;
}
