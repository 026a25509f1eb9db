namespace DalteLix.PubSub
{
    /// <summary>
    /// A published message: the data of its type.
    /// </summary>
    public readonly struct MessagePayload<T>
    {
        public readonly T data;

        public MessagePayload(T data)
        {
            this.data = data;
        }
    }
}
