using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Threading;
using Window = System.Windows.Window;
using System.Windows.Forms.Integration;
using System.ComponentModel;
using System.CodeDom.Compiler;

namespace App
{
    public sealed partial class MainWindow2 : Window, System.Windows.Markup.IComponentConnector
    {
        private bool bThreadStop;
        internal GroupBox SettingsGroup;
        internal DataGrid PagesGrid;
        internal TextBox UrlTextBox;
        internal TextBlock InfoText;
        internal CheckBox AppendCheckBox;
        internal Button CloseButton;
        internal Image InfoImage;
        internal Image HelpImage;
        internal TextBlock StatusLabel;
        internal WindowsFormsHost PreviewHost;
        internal System.Windows.Forms.PictureBox PreviewPicture;
        internal Button AddButton;
        internal Image StatusImage;
        internal TextBlock TitleText;
        private bool _contentLoaded;

        DataGridReader dataGridReader = new DataGridReader();
      

        public MainWindow2()
        {
            InitializeComponent();

            StatusLabel.Visibility = Visibility.Hidden;
            PreviewHost.Visibility = Visibility.Hidden;
            Closed += delegate { bThreadStop = true; };
        }


        /// <summary>
        /// 复制网址
        /// </summary>
        private void MenuItemCopyURL_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.Clear();

            IList data = new ArrayList(PagesGrid.SelectedItems);

            for (int di = 0; di < data.Count; di++)
            {
                Clipboard.SetText(
                    string.Concat(Clipboard.GetText(),
                                ((UrlItem)data[di]).Url.Trim(),
                                Environment.NewLine));
            }
        }


        /// <summary>
        /// 删除行
        /// </summary>
        private void MenuItemDeleteURL_Click(object sender, RoutedEventArgs e)
        {
            while (PagesGrid.SelectedItems.Count > 0)
            {
                PagesGrid.Items.Remove(PagesGrid.SelectedItem);
            }


            dataGridReader.RefreshRows(PagesGrid);
        }


        /// <summary>
        /// 导出网址
        /// </summary>
        private void MenuExportURL_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog();
            if (dialog.ShowDialog(this) == true)
            {
                System.IO.File.WriteAllLines(dialog.FileName, PagesGrid.Items.Cast<UrlItem>().Select(_ => _.Url));
            }
        }


        /// <summary>
        /// 清除列表
        /// </summary>
        private void MenuClearURL_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(this, LocalizedText.Get(390), Title + LocalizedText.Get(443), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                PagesGrid.Items.Clear();
            }
        }


        /// <summary>
        /// 添加网址并开始爬取
        /// </summary>
        private void BTURLAdd_Click(object sender, RoutedEventArgs e)
        {
            string url = UrlTextBox.Text;
            if (AppendCheckBox.IsChecked != true)
            {
                PagesGrid.Items.Clear();
            }

            bThreadStop = false;
            SettingsGroup.IsEnabled = false;
            AppendCheckBox.IsEnabled = false;
            StatusLabel.Visibility = Visibility.Visible;
            PreviewHost.Visibility = Visibility.Visible;
            new Thread(() => SetSpider(url, true)) { IsBackground = true }.Start();
        }


        /// <summary>
        /// 设置爬虫
        /// </summary>
        private void SetSpider(string url, bool useReferer)
        {
            int iPos = 0;
            using (WebClient webClient = new WebClient())
            {
                string pageSource = "";
                try
                {
                    pageSource = webClient.DownloadString(url);
                }
                catch
                {
                    ShowCrawlResult(LocalizedText.Get(803), System.Windows.Media.Brushes.Red);
                    return;
                }

                Dispatcher.Invoke(new Action(() =>
                {
                    StatusLabel.Foreground = System.Windows.Media.Brushes.Green;
                    StatusLabel.Text = LocalizedText.Get(1427);
                }));

                List<string> resolveUrls = Regex.Matches(pageSource, LocalizedText.Get(886), RegexOptions.Multiline).Cast<Match>().Select(_ => _.ToString()).ToList();

                List<string> urls = new List<string>();
                if (useReferer)
                {
                    for (int j = 0; j < resolveUrls.Count; j++)
                    {
                        string host = new Uri(resolveUrls[j]).GetLeftPart(UriPartial.Authority);
                        string referer = new Uri(url).GetLeftPart(UriPartial.Authority);
                        if (host == referer)
                            urls.Add(resolveUrls[j]);
                    }
                    urls = urls.Distinct().ToList();
                }
                else
                {
                    urls = resolveUrls.Distinct().ToList();
                }

                for (; iPos < urls.Count && !bThreadStop; iPos++)
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        UrlItem item = new UrlItem();
                        item.Number = Convert.ToString(iPos + 1);
                        item.Url = urls[iPos] ?? "";
                        PagesGrid.Items.Add(item);
                        this.StatusLabel.Foreground = System.Windows.Media.Brushes.Green;
                        StatusLabel.Text = string.Concat(LocalizedText.Get(34397), iPos + 1, LocalizedText.Get(34426), urls.Count);
                    }));

                    Thread.Sleep(TimeSpan.FromMilliseconds(100));
                }

                ShowCrawlResult(string.Concat(LocalizedText.Get(969), iPos, LocalizedText.Get(1004)), System.Windows.Media.Brushes.Green);

            }
        }


        private void ShowCrawlResult(string msg, System.Windows.Media.Brush brush)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                StatusImage.Source = new BitmapImage(new Uri(LocalizedText.Get(5112), UriKind.Relative));
                TitleText.Text = LocalizedText.Get(5105);

                this.StatusLabel.Foreground = brush;
                StatusLabel.Text = LocalizedText.Get(34429) + msg;
                SettingsGroup.IsEnabled = true;
                AppendCheckBox.IsEnabled = true;
                PreviewHost.Visibility = Visibility.Hidden;
            }));
        }


        /// <summary>
        /// 当关闭按钮单击时
        /// </summary>
        private void BTClose_Click(object sender, RoutedEventArgs e)
        {
            if (PagesGrid.Items.Count > 0)
            {
                if (MessageBox.Show(this, LocalizedText.Get(1180), Title + LocalizedText.Get(443), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    Close();
                }
            }
            else
            {
                Close();
            }
        }


        /// <summary>
        /// 当站内地址列表被排序的时候
        /// </summary>
        private void DataGridSite_Sorting(object sender, DataGridSortingEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() => dataGridReader.RefreshRows(sender as DataGrid)), null);
        }


        /// <summary>
        /// 鼠标移上示例图片
        /// </summary>
        private void ImageInfo_MouseMove(object sender, MouseEventArgs e)
        {
            ((Image)sender).Source = new BitmapImage(new Uri(LocalizedText.Get(1217), UriKind.Relative));
        }

        /// <summary>
        /// 鼠标移出示例图片
        /// </summary>
        private void ImageInfo_MouseLeave(object sender, MouseEventArgs e)
        {
            ((Image)sender).Source = new BitmapImage(new Uri(LocalizedText.Get(1256), UriKind.Relative));
        }


        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri(LocalizedText.Get(1293), System.UriKind.Relative);

            System.Windows.Application.LoadComponent(this, resourceLocater);
        }


        /// <summary>
        /// AddEventHandler
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.SettingsGroup = ((System.Windows.Controls.GroupBox)(target));
                    return;
                case 2:
                    this.PagesGrid = ((System.Windows.Controls.DataGrid)(target));
                    this.PagesGrid.Sorting += new System.Windows.Controls.DataGridSortingEventHandler(this.DataGridSite_Sorting);
                    return;
                case 3:
                    ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.MenuItemCopyURL_Click);
                    return;
                case 4:
                    ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.MenuItemDeleteURL_Click);
                    return;
                case 5:
                    ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.MenuExportURL_Click);
                    return;
                case 6:
                    ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.MenuClearURL_Click);
                    return;
                case 7:
                    this.UrlTextBox = ((System.Windows.Controls.TextBox)(target));
                    return;
                case 8:
                    this.InfoText = ((System.Windows.Controls.TextBlock)(target));
                    return;
                case 9:
                    this.AppendCheckBox = ((System.Windows.Controls.CheckBox)(target));
                    return;
                case 10:
                    this.CloseButton = ((System.Windows.Controls.Button)(target));
                    this.CloseButton.Click += new System.Windows.RoutedEventHandler(this.BTClose_Click);
                    return;
                case 11:
                    this.InfoImage = ((System.Windows.Controls.Image)(target));
                    this.InfoImage.MouseMove += new System.Windows.Input.MouseEventHandler(this.ImageInfo_MouseMove);
                    this.InfoImage.MouseLeave += new System.Windows.Input.MouseEventHandler(this.ImageInfo_MouseLeave);
                    return;
                case 12:
                    this.HelpImage = ((System.Windows.Controls.Image)(target));
                    this.HelpImage.MouseMove += new System.Windows.Input.MouseEventHandler(this.ImageInfo_MouseMove);
                    this.HelpImage.MouseLeave += new System.Windows.Input.MouseEventHandler(this.ImageInfo_MouseLeave);
                    return;
                case 13:
                    this.StatusLabel = ((System.Windows.Controls.TextBlock)(target));
                    return;
                case 14:
                    this.PreviewHost = ((System.Windows.Forms.Integration.WindowsFormsHost)(target));
                    return;
                case 15:
                    this.PreviewPicture = ((System.Windows.Forms.PictureBox)(target));
                    return;
                case 16:
                    this.AddButton = ((System.Windows.Controls.Button)(target));
                    this.AddButton.Click += new System.Windows.RoutedEventHandler(this.BTURLAdd_Click);
                    return;
                case 17:
                    this.StatusImage = ((System.Windows.Controls.Image)(target));
                    return;
                case 18:
                    this.TitleText = ((System.Windows.Controls.TextBlock)(target));
                    return;
            }
            this._contentLoaded = true;
        }
    }
}
