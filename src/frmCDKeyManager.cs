using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Telsalia.Profiles;

namespace Telsalia
{
    public class frmCDKeyManager : Form
    {
        public frmCDKeyManager()
        {
        }
    }
}
