/*
 * One network adapter reported by the online device: its name, its description and its MAC
 * address as dash-separated upper-case hex (00-11-22-33-44-55).
 */
namespace MelnoRio.Powerlink
{
    public class NetworkAdaptorDetails
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string MacAddress { get; set; }
    }
}
