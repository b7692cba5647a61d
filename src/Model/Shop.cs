/*
 * Represents one row of the Shop table and turns scraped label and value pairs into fields, a
 * derived key and export text. PutAttr fills the fields, MakeId then derives the key, and Copy
 * carries the extended contact fields across instances. ToDataField and DataHeaderStrings build
 * matching CSV or TSV rows and header lines. Order is a display number kept only in memory.
 */
using Shikalog.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.RegularExpressions;

namespace Shikalog.Model
{
    /// <summary>
    /// 店テーブルモデル
    /// </summary>
    [Table("Shop")]
    public class Shop
    {
        [Key]
        public string Id { get; set; }
        public string Name { get; set; }
        public string PostalCode { get; set; }
        public string Address { get; set; }
        public string Tel { get; set; }
        public string Fax { get; set; }
        public string EMail { get; set; }
        public string iTownPageUrl { get; set; }
        public string HomePageUrl1 { get; set; }
        public string HomePageUrl2 { get; set; }
        public string Updated { get; set; }
        /// <summary>
        /// Only the extended contact fields start as empty strings, while Id, Name, PostalCode,
        /// Address, Tel and Updated stay null until they are set.
        /// </summary>
        public Shop()
        {
            this.Fax = "";
            this.EMail = "";
            this.iTownPageUrl  = "";
            this.HomePageUrl1 = "";
            this.HomePageUrl2 = "";
        }
        // 保存用ではない一過性のプロパティ 
        [NotMapped]
        public int Order { get; set; }

        /// <summary>
        /// Keeps an existing Id as it is. Otherwise it requires Tel and Name and builds the Id from
        /// the phone number plus a dash-free hash, so the same shop text always gives the same Id.
        /// </summary>
        public void MakeId()
        {
            if (string.IsNullOrWhiteSpace(this.Id))
            {
                if (string.IsNullOrWhiteSpace(this.Tel) || string.IsNullOrWhiteSpace(this.Name))
                {
                    throw new ArgumentException($"Tel:{this.Tel} or Name:{this.Name} is null or white space.");
                }
                
                // For example, Tel "03-1234-5678" gives "0312345678", which both starts the Id and
                // begins the hashed text; a missing Address adds nothing to that text.
                var tel = Tel.Replace("-", "").Trim();
                var adr = string.IsNullOrWhiteSpace(this.Address) ? "" : this.Address.Trim();
                this.Id = tel + TextUtil.GetHash(tel + this.Name.Trim() + adr).Replace("-", "");
            }
        }

        /// <summary>
        /// Copies only the extended fields and Updated, so Id, Name, PostalCode, Address, Tel and
        /// Order keep their own values.
        /// </summary>
        public void Copy(Shop shop)
        {
            this.Fax = shop.Fax;
            this.EMail = shop.EMail;
            this.iTownPageUrl = shop.iTownPageUrl;
            this.HomePageUrl1 = shop.HomePageUrl1;
            this.HomePageUrl2 = shop.HomePageUrl2;
            this.Updated = shop.Updated;
        }

        /// <summary>
        /// Blank keys are ignored, a null value counts as empty, and values are HTML-decoded and
        /// trimmed. Labels other than the four handled ones change nothing.
        /// </summary>
        public void PutAttr(string attrKey, string attrVal)
        {
            if (string.IsNullOrWhiteSpace(attrKey))
            {
                return;
            }
            var key = attrKey.Trim();
            var val = attrVal == null ? "" : TextUtil.HtmlSpecialCharDecode(attrVal).Trim();
            if (key == "住所")
            {
                // For "〒123-4567 Sample 1-2" the match gives POST "123-4567" and ADDR "Sample
                // 1-2". With no match both groups are empty, so PostalCode and Address are
                // cleared.
                var m = ptnAddr.Match(val);
                this.PostalCode = m.Groups["POST"].Value;
                this.Address = m.Groups["ADDR"].Value;
            }
            else if (key == "TEL")
            {
                this.Tel = val;
            }
            else if (key == "URL")
            {
                this.HomePageUrl1 = val;
            }
            else if (key == "EMAIL")
            {
                this.EMail = val;
            }
        }

        private static Regex ptnAddr = new Regex(@"〒(?<POST>[0-9-]+)[　\s](?<ADDR>.+)");

        /// <summary>
        /// データ１行分のデータを取得
        /// </summary>
        /// <returns></returns>
        public string ToCsvString()
        {
            return this.ToDataField(DataFieldType.Csv);
        }

        public string ToTsvString()
        {
            return this.ToDataField(DataFieldType.Tsv);
        }

        /// <summary>
        /// Only the leading Order field passes true, and the column order must stay aligned with
        /// DataHeaderStrings.
        /// </summary>
        public string ToDataField(DataFieldType fieldType)
        {
            return
                TextUtil.DataField($"{this.Order}", fieldType, true)
                + TextUtil.DataField(this.Name, fieldType, false)
                + TextUtil.DataField(this.PostalCode, fieldType, false)
                + TextUtil.DataField(this.Address, fieldType, false)
                + TextUtil.DataField(this.Tel, fieldType, false)
                + TextUtil.DataField(this.Fax, fieldType, false)
                + TextUtil.DataField(this.EMail, fieldType, false)
                + TextUtil.DataField(this.iTownPageUrl, fieldType, false)
                + TextUtil.DataField(this.HomePageUrl1, fieldType, false)
                + TextUtil.DataField(this.HomePageUrl2, fieldType, false)
                + TextUtil.DataField(this.Updated, fieldType, false);
        }

        /// <summary>
        /// csv形式ヘッダ項目取得
        /// </summary>
        /// <returns></returns>
        public static string CsvHeaderStrings()
        {
            return DataHeaderStrings(DataFieldType.Csv);
        }

        /// <summary>
        /// Labels map to ToDataField by position: URL is iTownPageUrl, and URL2 and URL3 are
        /// HomePageUrl1 and HomePageUrl2. A new column therefore needs the same slot in both
        /// methods.
        /// </summary>
        public static string DataHeaderStrings(DataFieldType fieldType)
        {
            return
                TextUtil.DataField("No", fieldType, true)
                + TextUtil.DataField("店名", fieldType, false)
                + TextUtil.DataField("郵便番号", fieldType, false)
                + TextUtil.DataField("住所", fieldType, false)
                + TextUtil.DataField("TEL", fieldType, false)
                + TextUtil.DataField("FAX", fieldType, false)
                + TextUtil.DataField("E-Mail", fieldType, false)
                + TextUtil.DataField("URL", fieldType, false)
                + TextUtil.DataField("URL2", fieldType, false)
                + TextUtil.DataField("URL3", fieldType, false)
                + TextUtil.DataField("更新日", fieldType, false);
        }
    }

}
