namespace ZalsaVel.Text
{
    /// <summary>
    /// An extra attribute of a start tag, written as name="value".
    /// </summary>
    public class CustomAttribute
    {
        private string name;
        private string value;

        public CustomAttribute(string name, string value)
        {
            this.name = name;
            this.value = value;
        }

        public override string ToString()
        {
            return string.Format("{0}=\"{1}\"", name, value);
        }
    }
}
