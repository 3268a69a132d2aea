using Telsalia.Interface.Users;
using Xunit;

namespace Telsalia.Tests
{
    public class UserStatsTests
    {
        [Fact]
        public void StatstringsAreReadByProduct()
        {
            // The product code is stored reversed, so "RATS" reads as STAR.
            UserStats star = new UserStats("RATS 0 0 0");
            Assert.Equal("STAR", star.ClientCode);
            Assert.Equal("Starcraft", star.ParsedStatString);
            Assert.Equal("", star.ClanTag);
            Assert.Equal(2, star.IconIndex);

            UserStats war3 = new UserStats("3RAW 2HUN 12 XYZ");
            Assert.Equal("WAR3", war3.ClientCode);
            // The clan tag is reversed too.
            Assert.Equal("ZYX", war3.ClanTag);
            Assert.Equal("Warcraft III: Reign of Chaos (level 12, Footman, clan ZYX)", war3.ParsedStatString);

            char[] bytes = new string((char)0x80, 34).ToCharArray();
            bytes[13] = (char)4;
            bytes[25] = (char)50;
            // A realm statstring puts the realm and the character name after the code, then the
            // character data.
            UserStats realm = new UserStats("PX2DUSEast,Hero," + new string(bytes));
            Assert.Equal("D2XP", realm.ClientCode);
            Assert.True(realm.Diablo2.OnRealm);
            Assert.EndsWith("(Hero, level 50 Paladin on USEast)", realm.ParsedStatString);
            // A code with no realm part is not on a realm.
            Assert.False(new UserStats("VD2D").Diablo2.OnRealm);

            // Empty input yields an empty code.
            Assert.Equal("", new UserStats("").ClientCode);
        }
    }
}
