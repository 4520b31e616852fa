using System;
using System.Collections.Generic;

namespace Resale
{
	public partial class Form1
	{
		// 説明のヘッダー・フッターに付けるフォントと、RTEのフォントメニューで既定にするフォント
		public const string DEFAULT_RTEFONT = "ＭＳ Ｐゴシック";

		// ヘルプメニューの項目（ReadConfigのHelpItem）
		private List<HelpItem> hlpcol = new List<HelpItem>();
		// 広告の表示制御（ReadConfigのAdsCtrl・AdsItem）
		private AdsCtrl adsctrl = new AdsCtrl();
		// 説明ビューワのページソース（ReadConfigのViewer）
		public HtmlSource viewer = new HtmlSource();
		// 説明エディタ（RTE）のページソース（ReadConfigのRTEEditor、dlgPropertyも読む）
		public HtmlSource rteedit = new HtmlSource();
	}
}
