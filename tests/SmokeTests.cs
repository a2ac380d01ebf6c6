using System.Windows.Forms;
using Xunit;

namespace Tests {
	public class SmokeTests {
		[Fact]
		public void FormOpens() {
			using (Form f = new Form()) { f.Show(); Assert.True(f.Visible); }
		}
	}
}
