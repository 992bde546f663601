namespace Battle
{
    /// <summary>
    /// The text of a battle message (a card's trigger condition, a result handler's key).
    /// </summary>
    public class MessageText
    {
        private readonly string text;

        public MessageText(string text)
        {
            this.text = text ?? string.Empty;
        }

        public override string ToString()
        {
            return this.text;
        }
    }
}
