// Stand-in for the outside skin engine, a renderer that is not rebuilt here: it keeps the values
// that the sign-in dialog sets and draws nothing.
using System.ComponentModel;
using System.Windows.Forms;

namespace Sunisoft.IrisSkin
{
    public class SkinEngine : Component
    {
        public SkinEngine(Control owner)
        {
        }

        public string SerialNumber { get; set; }

        public string SkinFile { get; set; }
    }
}
