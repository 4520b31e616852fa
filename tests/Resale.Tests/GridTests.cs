// Cell editing and columns, through Form1's own handlers against the stand-in:
// typed values with their checks, a check box clicked, set / add-subtract / clear
// (dlgInputNumeric), a flag column (double-click, cmsCheck), the category typed or chosen in
// dlgCategory (the stand-in's categoryTree, data/auctions/categories.txt), the condition column
// (dlgCondition), and columns hidden, frozen and shown again (dlgColumns), kept in columns.txt
// across a start.
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Resale.Tests
{
	public class GridTests
	{
		static Form1.ItemData Row(string title, string category, string price, string quantity, string duration)
		{
			Form1.ItemData d = new Form1.ItemData();
			d.Title = title;
			d.CategoryID = category;
			d.Initprice = price;
			d.Quantity = quantity;
			d.Duration = duration;
			d.Resubmit = "0";
			return d;
		}

		// f21 with its own application ID and the given saved list, the form started.
		static TestHost Start(params Form1.ItemData[] rows)
		{
			TestHost.SetOwnAppId();
			TestHost.SaveSetting(s => { s.LoginData.Add("f21", "pass21"); s.SelectedLogin = 0; });
			TestHost.SaveList("f21", rows);
			TestHost h = new TestHost();
			h.Start();
			Assert.Empty(h.Errors);
			return h;
		}

		static DataGridView Grid(TestHost h)
		{
			return (DataGridView)TestHost.Get(h.Form, "dgvItem");
		}

		static Form1.ItemData Data(TestHost h, int row)
		{
			return h.Ui(() => (Form1.ItemData)Grid(h).Rows[row].Tag);
		}

		static object Cell(TestHost h, string col, int row)
		{
			return h.Ui(() => Grid(h)[col, row].Value);
		}

		/// <summary>
		/// Types text into a cell and leaves it through the grid, as a user does. False when the
		/// check refused the text (the edit is then cancelled).
		/// </summary>
		static bool Type(TestHost h, string col, int row, string text)
		{
			DataGridView g = Grid(h);
			return h.Ui(() =>
			{
				g.CurrentCell = g[col, row];
				g.BeginEdit(true);
				g.EditingControl.Text = text;
				if (g.EndEdit())
					return true;
				g.CancelEdit();
				return false;
			});
		}

		// Selects the cells of a column in the given rows.
		static void Select(TestHost h, string col, params int[] rows)
		{
			DataGridView g = Grid(h);
			h.Ui(() =>
			{
				g.ClearSelection();
				foreach (int r in rows)
					g[col, r].Selected = true;
			});
		}

		// The mouse event at the middle of a cell (scrolled into view, shown if hidden).
		static MouseEventArgs At(TestHost h, MouseButtons button, int clicks, string col, int row)
		{
			DataGridView g = Grid(h);
			return h.Ui(() =>
			{
				DataGridViewColumn c = g.Columns[col];
				c.Visible = true;
				if (!c.Frozen)
					g.FirstDisplayedScrollingColumnIndex = c.Index;
				Rectangle r = g.GetCellDisplayRectangle(c.Index, row, false);
				return new MouseEventArgs(button, clicks, r.X + r.Width / 2, r.Y + r.Height / 2, 0);
			});
		}

		// A right-click on a cell of the selection, then a click on an item of the menu it opens.
		static void Menu(TestHost h, string col, int row, string menu, string item)
		{
			MouseEventArgs e = At(h, MouseButtons.Right, 1, col, row);
			h.Ui(() =>
			{
				TestHost.Call(h.Form, "dgvItem_MouseClick", Grid(h), e);
				ContextMenuStrip cms = (ContextMenuStrip)TestHost.Get(h.Form, menu);
				Assert.True(cms.Visible, menu + " not opened");
				cms.Close();
				((ToolStripItem)TestHost.Get(h.Form, item)).PerformClick();
			});
		}

		[Fact]
		public void TypedValuesPassOrFailTheirChecks()
		{
			TestHost.Run(TypedValuesPassOrFailTheirChecks_Body);
		}

		static void TypedValuesPassOrFailTheirChecks_Body()
		{
			using (TestHost h = Start(Row("腕時計", "2084039760", "1000", "1", "3")))
			{
				string[][] cases =
				{
					// column, accepted value, its cell, ItemData field, refused value, message
					new[] { "clmInitprice", "1500", "1500 円", "Initprice", "0", "開始価格を設定する場合、半角数字で正しい金額を入力してください。" },
					new[] { "clmQuantity", "9", "9 個", "Quantity", "10", "個数は1から9までの数字を半角で入力してください。" },
					new[] { "clmDuration", "7", "7 日間", "Duration", "1", "期間は2から7までの数字を半角で入力してください。" },
					new[] { "clmResubmit", "3", "3 回", "Resubmit", "３", "再出品は0から3までの数字を半角で入力してください。" },
				};
				foreach (string[] c in cases)
				{
					Assert.True(Type(h, c[0], 0, c[1]), c[0] + " " + c[1] + ": " + string.Join("\n", h.Seen));
					Assert.Equal(c[2], Cell(h, c[0], 0));
					Assert.Equal(c[1], (string)typeof(Form1.ItemData).GetField(c[3]).GetValue(Data(h, 0)));
					Assert.Equal(int.Parse(c[1]), h.Ui(() => (int)Grid(h)[c[0], 0].Tag));

					h.Seen.Clear();
					Assert.False(Type(h, c[0], 0, c[4]), c[0] + " " + c[4] + " passed");
					Assert.Contains(h.Seen, s => s.Contains(c[5]));
					Assert.Equal(c[1], (string)typeof(Form1.ItemData).GetField(c[3]).GetValue(Data(h, 0)));
				}
				// more digits than a number holds: refused with the column's message
				foreach (string[] c in new[] { cases[0], cases[2] })
				{
					h.Seen.Clear();
					Assert.False(Type(h, c[0], 0, "99999999999"), c[0] + " passed");
					Assert.Contains(h.Seen, s => s.Contains(c[5]));
				}
				// an empty price is allowed: no price
				Assert.True(Type(h, "clmInitprice", 0, ""));
				Assert.Equal("", Data(h, 0).Initprice);
				Assert.Equal(-1, h.Ui(() => (int)Grid(h)["clmInitprice", 0].Tag));
				Assert.Empty(h.Errors);
			}
		}

		[Fact]
		public void SetThenAddSubtractIsClampedToTheColumnRange()
		{
			TestHost.Run(SetThenAddSubtractIsClampedToTheColumnRange_Body);
		}

		static void SetThenAddSubtractIsClampedToTheColumnRange_Body()
		{
			using (TestHost h = Start(Row("腕時計", "2084039760", "1000", "2", "3"), Row("万年筆", "2084039760", "500", "1", "6")))
			{
				decimal min = 0, max = 0, start = 0;
				string unit = null;
				int answer = 0;
				h.OnDialog = f =>
				{
					NumericUpDown nud = (NumericUpDown)TestHost.Get(f, "nudValue");
					min = nud.Minimum;
					max = nud.Maximum;
					start = nud.Value;
					unit = ((Label)TestHost.Get(f, "lblUnit")).Text;
					nud.Value = answer;
					((Button)TestHost.Get(f, "btnOK")).PerformClick();
				};

				// 設定 on one row starts from its number, within 1 to 9
				answer = 7;
				Select(h, "clmQuantity", 0);
				Menu(h, "clmQuantity", 0, "contextMenuStrip1", "tmiSetValue");
				Assert.Equal(new object[] { 1m, 9m, 2m, "個" }, new object[] { min, max, start, unit });
				Assert.Equal("7", Data(h, 0).Quantity);
				Assert.Equal("7 個", Cell(h, "clmQuantity", 0));

				// 加減算 of +5 on 7 and 1: 12 is held at 9
				answer = 5;
				Select(h, "clmQuantity", 0, 1);
				Menu(h, "clmQuantity", 1, "contextMenuStrip1", "tmiAddSub");
				Assert.Equal(new object[] { -8m, 8m }, new object[] { min, max });
				Assert.Equal(new[] { "9", "6" }, new[] { Data(h, 0).Quantity, Data(h, 1).Quantity });
				Assert.Equal(new object[] { "9 個", "6 個" }, new[] { Cell(h, "clmQuantity", 0), Cell(h, "clmQuantity", 1) });

				// -4 days on 3 and 6: -1 is held at 2
				answer = -4;
				Select(h, "clmDuration", 0, 1);
				Menu(h, "clmDuration", 0, "contextMenuStrip1", "tmiAddSub");
				Assert.Equal(new[] { "2", "2" }, new[] { Data(h, 0).Duration, Data(h, 1).Duration });
				Assert.Equal("2 日間", Cell(h, "clmDuration", 0));
				Assert.Empty(h.Errors);
			}
		}

		[Fact]
		public void ClearedPriceIsSkippedByAddSubtract()
		{
			TestHost.Run(ClearedPriceIsSkippedByAddSubtract_Body);
		}

		static void ClearedPriceIsSkippedByAddSubtract_Body()
		{
			using (TestHost h = Start(Row("腕時計", "2084039760", "1000", "1", "3"), Row("万年筆", "2084039760", "500", "1", "3")))
			{
				h.OnDialog = f =>
				{
					((NumericUpDown)TestHost.Get(f, "nudValue")).Value = 250;
					((Button)TestHost.Get(f, "btnOK")).PerformClick();
				};
				Select(h, "clmInitprice", 1);
				Menu(h, "clmInitprice", 1, "contextMenuStrip1", "tmiClearValue");
				Assert.Equal("", Data(h, 1).Initprice);
				Assert.Equal("", Cell(h, "clmInitprice", 1));

				Select(h, "clmInitprice", 0, 1);
				Menu(h, "clmInitprice", 0, "contextMenuStrip1", "tmiAddSub");
				Assert.Equal(new[] { "1250", "" }, new[] { Data(h, 0).Initprice, Data(h, 1).Initprice });
				Assert.Equal(new object[] { "1250 円", "" }, new[] { Cell(h, "clmInitprice", 0), Cell(h, "clmInitprice", 1) });
				Assert.Empty(h.Errors);
			}
		}

		[Fact]
		public void FlagColumnIsSetAndClearedByDoubleClick()
		{
			TestHost.Run(FlagColumnIsSetAndClearedByDoubleClick_Body);
		}

		static void FlagColumnIsSetAndClearedByDoubleClick_Body()
		{
			using (TestHost h = Start(Row("腕時計", "2084039760", "1000", "1", "3"), Row("万年筆", "2084039760", "500", "1", "3")))
			{
				MouseEventArgs e = At(h, MouseButtons.Left, 2, "clmYBank", 1);
				Select(h, "clmYBank", 1);
				h.Ui(() => TestHost.Call(h.Form, "dgvItem_MouseDoubleClick", Grid(h), e));
				Assert.Equal("yes", Data(h, 1).YBankIcon);
				Assert.Equal("v", Cell(h, "clmYBank", 1));
				Assert.Equal("", Data(h, 0).YBankIcon);

				Select(h, "clmYBank", 1);
				h.Ui(() => TestHost.Call(h.Form, "dgvItem_MouseDoubleClick", Grid(h), e));
				Assert.Equal("", Data(h, 1).YBankIcon);
				Assert.Null(Cell(h, "clmYBank", 1));
				Assert.Empty(h.Errors);
			}
		}

		[Fact]
		public void CheckClickedIsStoredWithoutLeavingTheCell()
		{
			TestHost.Run(CheckClickedIsStoredWithoutLeavingTheCell_Body);
		}

		static void CheckClickedIsStoredWithoutLeavingTheCell_Body()
		{
			using (TestHost h = Start(Row("腕時計", "2084039760", "1000", "1", "3")))
			{
				DataGridView g = Grid(h);
				MouseEventArgs e = At(h, MouseButtons.Left, 1, "clmCheck", 0);
				bool before = (bool)Cell(h, "clmCheck", 0);
				// a click on the box of the current cell, as the grid takes it
				h.Ui(() => { g.CurrentCell = g["clmCheck", 0]; TestHost.Call(g, "OnMouseClick", e); });
				Assert.Equal(!before, Cell(h, "clmCheck", 0));
				h.Ui(() => TestHost.Call(g, "OnMouseClick", e));
				Assert.Equal(before, Cell(h, "clmCheck", 0));
				Assert.Equal(g["clmCheck", 0], h.Ui(() => g.CurrentCell));
				Assert.Empty(h.Errors);
			}
		}

		[Fact]
		public void CategoryTypedOrChosenIsSavedWithTheList()
		{
			TestHost.Run(CategoryTypedOrChosenIsSavedWithTheList_Body);
		}

		static void CategoryTypedOrChosenIsSavedWithTheList_Body()
		{
			using (TestHost h = Start(Row("腕時計", "2084039761", "1000", "1", "3"), Row("万年筆", "2084007050", "500", "1", "3")))
			{
				string[] listed = null;
				string path = null;
				h.OnDialog = f =>
				{
					if (!(f is dlgCategory))
					{
						f.DialogResult = DialogResult.Cancel;
						return;
					}
					ListBox lst = (ListBox)TestHost.Get(f, "lstCategory");
					listed = lst.Items.Cast<string>().ToArray();
					path = ((Label)TestHost.Get(f, "lblPath")).Text;
					lst.SelectedIndex = lst.Items.IndexOf("マウス");
					((Button)TestHost.Get(f, "btnOK")).PerformClick();
				};

				// typed: the leaf Windows
				Assert.True(Type(h, "clmCategory", 0, "2084039760"), string.Join("\n", h.Seen));
				Assert.Equal("2084039760", Data(h, 0).CategoryID);
				Assert.Equal("オークション > コンピュータ > パソコン > Windows", Data(h, 0).CategoryPath);

				// chosen: the dialog opens among the siblings of the row's leaf
				Select(h, "clmCategory", 1);
				Menu(h, "clmCategory", 1, "contextMenuStrip2", "tmiSelCategory");
				Assert.Equal("オークション > コンピュータ > 周辺機器", path);
				Assert.Equal(new[] { "キーボード", "マウス" }, listed);
				Assert.Equal("2084007051", Data(h, 1).CategoryID);
				Assert.Equal("オークション > コンピュータ > 周辺機器 > マウス", h.Ui(() => Grid(h)["clmCategory", 1].ToolTipText));

				// both kept by SaveData and read back by LoadData
				h.Ui(() => TestHost.Call(h.Form, "SaveData"));
				h.Ui(() => TestHost.Call(h.Form, "LoadData"));
				Assert.Equal(new[] { "2084039760", "2084007051" }, new[] { Data(h, 0).CategoryID, Data(h, 1).CategoryID });
				Assert.Equal("オークション > コンピュータ > 周辺機器 > マウス", Data(h, 1).CategoryPath);
				Assert.Equal("2084039760", Cell(h, "clmCategory", 0));
				Assert.Empty(h.Errors);
			}
		}

		[Fact]
		public void NonLeafCategoryIsRefusedTypedOrChosen()
		{
			TestHost.Run(NonLeafCategoryIsRefusedTypedOrChosen_Body);
		}

		static void NonLeafCategoryIsRefusedTypedOrChosen_Body()
		{
			using (TestHost h = Start(Row("腕時計", "2084039761", "1000", "1", "3")))
			{
				Assert.False(Type(h, "clmCategory", 0, "23336"));
				Assert.Contains(h.Seen, s => s.Contains("入力されたIDのカテゴリはリーフではありません。"));
				Assert.False(Type(h, "clmCategory", 0, "999"));
				Assert.Contains(h.Seen, s => s.Contains("入力されたIDのカテゴリが見つかりません。"));
				Assert.Equal("2084039761", Data(h, 0).CategoryID);

				// in the dialog: up to コンピュータ's children, パソコン (not a leaf) is refused,
				// and the dialog stays open until it is cancelled
				int shown = 0;
				bool stayed = false;
				h.OnDialog = f =>
				{
					if (!(f is dlgCategory))
					{
						f.DialogResult = DialogResult.Cancel;
						return;
					}
					if (shown++ == 0)
					{
						((Button)TestHost.Get(f, "btnUp")).PerformClick();
						ListBox lst = (ListBox)TestHost.Get(f, "lstCategory");
						lst.SelectedIndex = lst.Items.IndexOf("パソコン >");
						// OK answers with a MessageBox: clicked from the dialog's own loop, as
						// Mono's timer does not tick again while this answer runs
						f.BeginInvoke((Action)(() => ((Button)TestHost.Get(f, "btnOK")).PerformClick()));
					}
					else
					{
						stayed = f.Visible && f.DialogResult == DialogResult.None;
						f.DialogResult = DialogResult.Cancel;
					}
				};
				h.Seen.Clear();
				Select(h, "clmCategory", 0);
				Menu(h, "clmCategory", 0, "contextMenuStrip2", "tmiSelCategory");
				Assert.True(stayed);
				Assert.Contains(h.Seen, s => s.Contains("リーフのカテゴリを選択してください。"));
				Assert.Equal("2084039761", Data(h, 0).CategoryID);
				Assert.Empty(h.Errors);
			}
		}

		[Fact]
		public void ConditionColumnOpensDlgConditionOthersTheirPage()
		{
			TestHost.Run(ConditionColumnOpensDlgConditionOthersTheirPage_Body);
		}

		static void ConditionColumnOpensDlgConditionOthersTheirPage_Body()
		{
			Form1.ItemData a = Row("腕時計", "2084039760", "1000", "1", "3");
			a.Condition = "used";
			Form1.ItemData b = Row("万年筆", "2084039760", "500", "1", "3");
			using (TestHost h = Start(a, b))
			{
				bool presetUsed = false;
				h.OnDialog = f =>
				{
					presetUsed = ((RadioButton)TestHost.Get(f, "rdoUsed")).Checked;
					((RadioButton)TestHost.Get(f, "rdoNew")).Checked = true;
					((TextBox)TestHost.Get(f, "txtRemark")).Text = "未開封";
					((Button)TestHost.Get(f, "btnOK")).PerformClick();
				};
				Select(h, "clmCondition", 0, 1);
				Menu(h, "clmCondition", 0, "contextMenuStrip4", "tmiPropertyPage");
				Assert.True(presetUsed);
				for (int i = 0; i < 2; i++)
				{
					Assert.Equal("new", Data(h, i).Condition);
					Assert.Equal("未開封", Data(h, i).ConditionComment);
					Assert.EndsWith(" 未開封", (string)Cell(h, "clmCondition", i));
				}

				// another column of that menu opens the property dialog on its own page, whose
				// script does not run here: it says so and closes. It is left open for that, as its
				// DocumentCompleted may come after the dialog is met
				h.OnDialog = f => { };
				dlgProperty.PageInfo page = null;
				Size size = Size.Empty;
				h.OnMessageBox = (caption, text, buttons) =>
				{
					dlgProperty p = Application.OpenForms.OfType<dlgProperty>().Single();
					page = p.Page;
					size = p.Size;
					return DialogResult.OK;
				};
				Select(h, "clmLocation", 0);
				Menu(h, "clmLocation", 0, "contextMenuStrip4", "tmiPropertyPage");
				Assert.Contains(h.Seen, m => m.EndsWith("アクティブ スクリプトが有効ではありません。"));
				Assert.Equal("row_location", page.row);
				Assert.Equal(new Size(480, 160), size);
				Assert.Empty(h.Errors);
			}
		}

		[Fact]
		public void HiddenFrozenAndShownColumnsAreKeptAcrossAStart()
		{
			TestHost.Run(HiddenFrozenAndShownColumnsAreKeptAcrossAStart_Body);
		}

		// A right-click on a column header, then an item of cmsColumn.
		static void HeaderMenu(TestHost h, string col, string item)
		{
			DataGridView g = Grid(h);
			MouseEventArgs e = h.Ui(() =>
			{
				Rectangle r = g.GetCellDisplayRectangle(g.Columns[col].Index, -1, false);
				return new MouseEventArgs(MouseButtons.Right, 1, r.X + r.Width / 2, r.Y + r.Height / 2, 0);
			});
			h.Ui(() =>
			{
				TestHost.Call(h.Form, "dgvItem_MouseClick", g, e);
				ContextMenuStrip cms = (ContextMenuStrip)TestHost.Get(h.Form, "cmsColumn");
				Assert.True(cms.Visible, "cmsColumn not opened");
				cms.Close();
				ToolStripItem mi = (ToolStripItem)TestHost.Get(h.Form, item);
				Assert.True(mi.Enabled, item + " disabled");
				mi.PerformClick();
			});
		}

		static void HiddenFrozenAndShownColumnsAreKeptAcrossAStart_Body()
		{
			Form1.ItemData[] rows = { Row("腕時計", "2084039760", "1000", "1", "3"), Row("万年筆", "2084039760", "500", "1", "3") };
			using (TestHost h = Start(rows))
			{
				// no image column shows at first start: rows of the grid's ordinary height
				Assert.Equal(22, h.Ui(() => Grid(h).Rows[0].Height));
				HeaderMenu(h, "clmQuantity", "tmiSelectColumn");
				Assert.Equal(new[] { 0, 1 }, h.Ui(() => Grid(h).SelectedCells.Cast<DataGridViewCell>()
					.Where(c => c.OwningColumn.Name == "clmQuantity").Select(c => c.RowIndex).OrderBy(i => i).ToArray()));
				Assert.Equal(2, h.Ui(() => Grid(h).SelectedCells.Count));

				HeaderMenu(h, "clmQuantity", "tmiHideColumn");
				HeaderMenu(h, "clmCategory", "tmiFrozenColumn");
				Assert.False(h.Ui(() => Grid(h).Columns["clmQuantity"].Visible), "not hidden");
				Assert.True(h.Ui(() => Grid(h).Columns["clmCategory"].Frozen), "not frozen");
				Assert.True(h.CloseForm());
			}
			Assert.Contains("clmQuantity&", File.ReadAllText("columns.txt"));

			string[] offered = null;
			using (TestHost h = Start(rows))
			{
				Assert.False(h.Ui(() => Grid(h).Columns["clmQuantity"].Visible));
				Assert.True(h.Ui(() => Grid(h).Columns["clmCategory"].Frozen));
				Assert.False(h.Ui(() => Grid(h).Columns["clmInitprice"].Frozen));

				// カラムの設定 offers every column but the three fixed ones; 個数 and 画像1 are shown
				h.OnDialog = f =>
				{
					CheckedListBox clb = (CheckedListBox)TestHost.Get(f, "clbColumns");
					offered = clb.Items.Cast<string>().ToArray();
					clb.SetItemChecked(clb.Items.IndexOf("個数"), true);
					clb.SetItemChecked(clb.Items.IndexOf("画像1"), true);
					((Button)TestHost.Get(f, "btnOK")).PerformClick();
				};
				HeaderMenu(h, "clmCategory", "tmiSetColumns");
				Assert.True(h.Ui(() => Grid(h).Columns["clmQuantity"].Visible && Grid(h).Columns["clmImage1"].Visible));
				// the rows are as high as the image column is wide
				h.Ui(() => Grid(h).Columns["clmImage1"].Width = 90);
				Assert.Equal(new[] { 90, 90 }, h.Ui(() => Grid(h).Rows.Cast<DataGridViewRow>().Select(r => r.Height).ToArray()));
				Assert.True(h.CloseForm());
			}
			Assert.Equal(39, offered.Length);
			Assert.DoesNotContain("タイトル", offered);

			using (TestHost h = Start(rows))
			{
				Assert.True(h.Ui(() => Grid(h).Columns["clmQuantity"].Visible));
				Assert.True(h.Ui(() => Grid(h).Columns["clmCategory"].Frozen));
				Assert.Equal(90, h.Ui(() => Grid(h).Columns["clmImage1"].Width));
				Assert.Equal(90, h.Ui(() => Grid(h).Rows[0].Height));
				Assert.Empty(h.Errors);
			}
		}
	}
}
