/*
 * Holds one row's display number, kept as text, and its URL.
 */
namespace App
{
    /// <summary>
    /// 站内地址列表的一行
    /// </summary>
    public class UrlItem
    {
        public string Number { get; set; }

        public string Url { get; set; }
    }
}
