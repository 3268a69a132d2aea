using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Telsalia.Profiles;

namespace Telsalia
{
    public class frmProfileConfiguration : Form
    {
        public frmProfileConfiguration()
        {
        }

        public void NewProfile()
        {
        }

        public void EditProfile(Profile profile)
        {
        }
    }
}
