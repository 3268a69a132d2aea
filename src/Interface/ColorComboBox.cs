using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.ComponentModel;

namespace Telsalia.Interface {
	/// <summary>
	/// Summary description for ColorComboBox.
	/// </summary>
	public class ColorComboBox : ComboBox {
		private bool m_HideText = false;

		[Category("Appearance") ]
		[Description("Show the text next to items.")]
		[DefaultValue(true)]
		public bool ShowText {
			get {
				return !m_HideText;
			}
			set {
				m_HideText = !value;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new ObjectCollection Items {
			get {
				return base.Items;
			}
		}

		/// <summary>
		/// The currently selected color.
		/// This value is Color.Empty if the selected Item could not be resolved into a Color.
		/// </summary>
		[Browsable(false) ]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color SelectedColor {
			get {
				int selIndex = SelectedIndex;
				try {
					if (selIndex == -1) {
						// no index was selected
						if (Text == "") return Color.Empty;

						// At most 4 parts are split off, so "{A, R, G, B}" and "{R, G, B}" land in
						// separate cases; with more than four commas the extra text stays in the
						// last part and Int32.Parse fails there.
						string[] comps = Text.Split(",".ToCharArray(), 4, StringSplitOptions.RemoveEmptyEntries);
						switch (comps.Length) {
							case 3:
								int R = Int32.Parse(comps[0].Trim(" {}[]()".ToCharArray()));
								int G = Int32.Parse(comps[1].Trim(" {}[]()".ToCharArray()));
								int B = Int32.Parse(comps[2].Trim(" {}[]()".ToCharArray()));

								return Color.FromArgb(R, G, B);
							case 4:
								int A = Int32.Parse(comps[0].Trim(" {}[]()".ToCharArray()));
								R = Int32.Parse(comps[1].Trim(" {}[]()".ToCharArray()));
								G = Int32.Parse(comps[2].Trim(" {}[]()".ToCharArray()));
								B = Int32.Parse(comps[3].Trim(" {}[]()".ToCharArray()));

								return Color.FromArgb(A, R, G, B);
							case 1:
								// One part means no commas, so the whole text is taken as a packed
								// ARGB integer; for example "-16777216" gives opaque black.
								return Color.FromArgb(Int32.Parse(Text.Trim(" {}[]()".ToCharArray())));
							default:
								return Color.Empty;
						}
					} else {
						return GetColorFromString(SelectedItem.ToString());
					}
				} catch(ArgumentException) {
					return Color.Empty;
				} catch(FormatException) {
					return Color.Empty;
				}
			}
			set {
				int index = -1;

				if (value.IsEmpty) {
					Text = "";
					return;
				}

				if (value.IsNamedColor) {
					// The spaced name from GetStringFromColor finds the list entry that was added
					// in the same spaced form; the whole name must match, as "Gray" is also the
					// start of "Gray Text".
					index = FindStringExact(GetStringFromColor(value), 0);
					SelectedIndex = index;
				} else {
					// Only R, G and B are written, so any alpha in a non-named colour is lost when
					// the text is read back.
					Text = "{" + value.R.ToString() + ", " + value.G.ToString()
						+ "," + value.B.ToString() + "}";
				}
			}
		}

		/// <summary>
		/// Constructs a new instance of this control.
		/// </summary>
		public ColorComboBox() {
			// populate the color list:
			IEnumerator enumerator = Enum.GetValues(KnownColor.Transparent.GetType()).GetEnumerator();
			while(enumerator.MoveNext()) {
				Color currColor = Color.FromKnownColor((KnownColor)enumerator.Current);
				Items.Add(GetStringFromColor(currColor));

			} // while
			// Owner drawing is needed for OnDrawItem to be called and the swatches to show.
			DrawMode = DrawMode.OwnerDrawFixed;
		}


		/// <summary>
		/// Draws a Color line and its name.
		/// </summary>
		protected override void OnDrawItem(DrawItemEventArgs e) {
			base.OnDrawItem(e);

			e.DrawBackground();
			if((e.State & DrawItemState.Focus) != 0) {
				e.DrawFocusRectangle();
			}

			// The background and focus are drawn first so that an item with no valid index is
			// still cleared.
			if (e.Index < 0 || e.Index >= Items.Count) return;

			Graphics g = e.Graphics;
			Color curColor = GetColorFromString((String)Items[e.Index]);
			SolidBrush myBrush = new SolidBrush(curColor);

			// draw the sample color rectangle
			Rectangle rect = new Rectangle(e.Bounds.Left + 2, e.Bounds.Top + 2, 30, e.Bounds.Height - 4);
			// draw string
			Rectangle strRect = new Rectangle(e.Bounds.Left + 34, e.Bounds.Top, e.Bounds.Width - 34, e.Bounds.Height);

			SolidBrush blackBrush = new SolidBrush(Color.Black);
			Pen myPen = new Pen(blackBrush, 1);

			g.FillRectangle(myBrush, rect);
			g.DrawRectangle(myPen, rect);
			if(!m_HideText) {
				g.DrawString((String)Items[e.Index], e.Font, blackBrush, strRect);
			}
			myBrush.Dispose();
			myPen.Dispose();
			blackBrush.Dispose();
		}

		/// <summary>
		/// Inserts space before each capital letter except at start
		/// </summary>
		/// <param name="color">The Color to convert to a String</param>
		/// <returns>A human-readable String representation of color</returns>
		public string GetStringFromColor(Color color) {
			string returnString = color.Name.Substring(0, 1);
			for(int i = 1; i < color.Name.Length; i++) {
				// Digits and other non-letters equal their own upper case, so they also get a
				// space before them.
				if(color.Name.Substring(i, 1) == color.Name.Substring(i, 1).ToUpper()) {
					returnString = returnString + " " + color.Name.Substring(i, 1);
				} else {
					returnString += color.Name.Substring(i, 1);
				}
			}
			return returnString;
		}

		/// <summary>
		/// Gets the color represented by a string without any spaces
		/// </summary>
		/// <param name="colorName"></param>
		/// <returns></returns>
		public Color GetColorFromString(string colorName) {
			// Spaces are removed so that a spaced display name such as "Alice Blue" maps back to
			// "AliceBlue".
			return Color.FromName(colorName.Replace(" ", ""));
		}
	}
}
