/*
 * Holds a version as four integers, each -1 until set. The string constructor splits on dots and
 * fills the parts it finds from left to right.
 */
namespace Cylarel.Chart.CF.Licensing
{
	public class ProductVersion
	{
        private int m_iMajor = -1;
        private int m_iMinor = -1;
        private int m_iBuild = -1;
        private int m_iRevision = -1;
        public ProductVersion()
        {
        }

        public ProductVersion(string version)
        {
            // A null version throws here. An empty string gives one part, so only Major is parsed.
            string[] parts = version.Split('.');
            // Example: "2.1" has two parts, so Major and Minor are set and Build and Revision stay
            // -1. Five or more parts match no case and leave all four at -1.
            switch (parts.Length)
            {
                case 1:
                    // Each part goes through ResourceLoader.GetInteger with -1 as its default.
                    this.m_iMajor = ResourceLoader.GetInteger(parts[0], -1);
                    break;
                case 2:
                    this.m_iMajor = ResourceLoader.GetInteger(parts[0], -1);
                    this.m_iMinor = ResourceLoader.GetInteger(parts[1], -1);
                    break;
                case 3:
                    this.m_iMajor = ResourceLoader.GetInteger(parts[0], -1);
                    this.m_iMinor = ResourceLoader.GetInteger(parts[1], -1);
                    this.m_iBuild = ResourceLoader.GetInteger(parts[2], -1);
                    break;
                case 4:
                    this.m_iMajor = ResourceLoader.GetInteger(parts[0], -1);
                    this.m_iMinor = ResourceLoader.GetInteger(parts[1], -1);
                    this.m_iBuild = ResourceLoader.GetInteger(parts[2], -1);
                    this.m_iRevision = ResourceLoader.GetInteger(parts[3], -1);
                    break;
            }
        }

        public int Major { get => m_iMajor; set => m_iMajor = value; }
        public int Minor { get => m_iMinor; set => m_iMinor = value; }
        public int Build { get => m_iBuild; set => m_iBuild = value; }
        public int Revision { get => m_iRevision; set => m_iRevision = value; }

    }
}
