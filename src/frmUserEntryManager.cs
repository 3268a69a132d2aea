using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Telsalia.Profiles;

namespace Telsalia
{
    public class frmUserEntryManager : Form
    {
        public frmUserEntryManager()
        {
        }

        public void SetGroups(List<string> groups)
        {
        }
    }
}
