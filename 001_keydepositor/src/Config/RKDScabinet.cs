namespace keydepositor.Config
{
    /// <summary>
    /// One cabinet of the device, in the order of its door controller (900, 901, …).
    /// </summary>
    public class RKDScabinet
    {
        public string Name { get; set; }

        public RKDScabinet(string name)
        {
            Name = name;
        }
    }
}
