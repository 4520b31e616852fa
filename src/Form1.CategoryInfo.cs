/*
 * Plain data holder describing one category: its ID, name, path and ID path, auction count, and
 * flags for being a leaf and for having auctions.
 */
using System.Windows.Forms;

namespace Resale
{
    public partial class Form1
    {
        public class CategoryInfo
        {
            public string id;               // ID
            public string name;             // 名前
            public int nauctions;           // オークション数
            public string path;             // パス
            public string[] idpath;         // IDパス
            public bool leaf;               // リーフかどうか
            public bool link;               // オークションがあるかどうか
        }
    }
}
