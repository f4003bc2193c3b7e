/*
 * Shows a modal dialog where the user picks search terms, a genre, a video type and a language,
 * and turns those choices into an RSS search-feed URL on the video search service plus a readable
 * feed name. At run time the constructor applies skin colours, builds the language code list and
 * fills the three drop-down menus. The drop-down click handlers keep exactly one checked item per
 * menu and show its text on the button. The OK handler then builds the URL and name and stores
 * them for FeedUrl and FeedName, and the Preview button opens the same URL in the shell.
 */
using MediaManager.GUI;
using System;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using log4net;
using Sony.MediaSoftware.Tools;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading;

namespace MediaManager.Dialogs
{
    public class GoogleVideoRssFeedDlg : SNForm, ICustomFeedDialog
    {
        private static readonly ILog m_log = LogManager.GetLogger(typeof(GoogleVideoRssFeedDlg));
        /// <summary>
        /// Lowercase culture codes used to build the language menu. Order here is the order shown
        /// in the menu, after the "any language" entry.
        /// </summary>
        private Collection<string> m_supportedCultureIDs;
        /// <summary>
        /// Sentinel "(none)" genre with an empty value; the URL and name builders test ItemClicked
        /// against this exact instance by reference to decide whether a genre filter applies.
        /// </summary>
        private GoogleGenreItem m_defaultGenre;
        /// <summary>
        /// Sentinel "(none)" type, compared by reference the same way as the default genre.
        /// </summary>
        private GoogleTypeItem m_defaultType;
        /// <summary>
        /// Sentinel "any language" entry; while it is the clicked item, no language parameter goes
        /// into the URL.
        /// </summary>
        private GoogleLanguageItem m_anyLanguage;
        /// <summary>
        /// Stays an empty string until okButton_Click runs, so callers should read FeedUrl only
        /// after the dialog returns OK.
        /// </summary>
        private string m_theFeedUrl = String.Empty;
        private string m_feedName = String.Empty;
        public string FeedUrl { get { return m_theFeedUrl; } }
        public string FeedName { get { return m_feedName; } }

        public GoogleVideoRssFeedDlg()
            : base()
        {
            this.InitializeComponent();

            // for design time
            if (!DesignMode)
            {
                this.BackColor = Properties.Resources.Skin_Dialog_BackColor;
                this.ForeColor = Properties.Resources.Skin_Dialog_TextColor;

                //Buttons normal
                buttonExtender.TextColors[0] = Properties.Resources.Skin_Button_TextColor1;
                //Mouse Over
                buttonExtender.TextColors[1] = Properties.Resources.Skin_Button_TextColor2;
                //left mouse down
                buttonExtender.TextColors[2] = Properties.Resources.Skin_Button_TextColor3;
                //Left mouse up
                buttonExtender.TextColors[3] = Properties.Resources.Skin_Button_TextColor4;
                //Right mouse down
                buttonExtender.TextColors[4] = Properties.Resources.Skin_Button_TextColor5;
                //right mouse up
                buttonExtender.TextColors[5] = Properties.Resources.Skin_Button_TextColor6;
                //Disabled
                buttonExtender.TextColors[6] = Properties.Resources.Skin_Button_TextColor7;
                //checked
                buttonExtender.TextColors[7] = Properties.Resources.Skin_Button_TextColor8;

                //Labels normal
                labelExtender.TextColors[0] = Properties.Resources.Skin_Dialog_TextColor;
                //Labels link normal
                labelExtender.TextColors[1] = Properties.Resources.Skin_Dialog_TextColor;
                //Labels link active
                labelExtender.TextColors[2] = Properties.Resources.Skin_Dialog_TextColor;
                //Labels link visited
                labelExtender.TextColors[3] = Properties.Resources.Skin_Dialog_TextColor;

                m_txtGoogleSearchTerms.ForeColor = Properties.Resources.Skin_Edit_TextColor;
                m_txtGoogleSearchTerms.BackColor = Properties.Resources.Skin_Edit_BackColor;

                // These must be done at run-time
                m_typeDropDown.MenuStrip.ForeColor = Properties.Resources.Skin_ListView_TextColor;
                m_typeDropDown.MenuStrip.BackColor = Properties.Resources.Skin_ListView_BackColor;
                m_languageDropDown.MenuStrip.ForeColor = Properties.Resources.Skin_ListView_TextColor;
                m_languageDropDown.MenuStrip.BackColor = Properties.Resources.Skin_ListView_BackColor;
                m_genreDropDown.MenuStrip.ForeColor = Properties.Resources.Skin_ListView_TextColor;
                m_genreDropDown.MenuStrip.BackColor = Properties.Resources.Skin_ListView_BackColor;

                if (NonClientAreaPaint)
                {
                    this.m_captionButton.ForeColor = Properties.Resources.Skin_TitleBar_TextColor;
                    m_captionButton.TextColors[0] = Properties.Resources.Skin_TitleBar_TextColor;
                    m_captionButton.TextColors[1] = Properties.Resources.Skin_TitleBar_TextColor;
                    m_captionButton.TextColors[2] = Properties.Resources.Skin_TitleBar_TextColor;
                    m_captionButton.TextColors[3] = Properties.Resources.Skin_Titlebar_InactiveTextColor;
                }

                // The sentinels must exist before the fill methods run, because each fill method
                // adds its sentinel first and then selects it.
                m_defaultGenre = new GoogleGenreItem(ResourceMgr.Main.Localized("ParenNoneParen"), "");
                m_defaultType = new GoogleTypeItem(ResourceMgr.Main.Localized("ParenNoneParen"), "");
                m_anyLanguage = new GoogleLanguageItem(ResourceMgr.Main.Localized("GoogleLanguageAnyLanguage"), "");

                // The culture list must be built before fillGoogleLanguages, which iterates it.
                this.initSupportedCultureIDs();
                this.fillGoogleGenres();
                this.fillGoogleTypes();
                this.fillGoogleLanguages();
            }
        }

        /// <summary>
        /// Codes are lowercase with a region suffix only for the two Chinese variants;
        /// fillGoogleLanguages depends on that to match the "zh" UI culture by its full name.
        /// </summary>
        private void initSupportedCultureIDs()
        {
            this.m_supportedCultureIDs = new Collection<string>();

            this.m_supportedCultureIDs.Add("ar");
            this.m_supportedCultureIDs.Add("bg");
            this.m_supportedCultureIDs.Add("zh-cn");
            this.m_supportedCultureIDs.Add("zh-tw");
            this.m_supportedCultureIDs.Add("hr");
            this.m_supportedCultureIDs.Add("cs");
            this.m_supportedCultureIDs.Add("da");
            this.m_supportedCultureIDs.Add("nl");
            this.m_supportedCultureIDs.Add("en");
            this.m_supportedCultureIDs.Add("et");
            this.m_supportedCultureIDs.Add("fi");
            this.m_supportedCultureIDs.Add("fr");
            this.m_supportedCultureIDs.Add("de");
            this.m_supportedCultureIDs.Add("el");
            this.m_supportedCultureIDs.Add("he");
            this.m_supportedCultureIDs.Add("hu");
            this.m_supportedCultureIDs.Add("is");
            this.m_supportedCultureIDs.Add("it");
            this.m_supportedCultureIDs.Add("ja");
            this.m_supportedCultureIDs.Add("ko");
            this.m_supportedCultureIDs.Add("lv");
            this.m_supportedCultureIDs.Add("lt");
            this.m_supportedCultureIDs.Add("no");
            this.m_supportedCultureIDs.Add("pl");
            this.m_supportedCultureIDs.Add("pt");
            this.m_supportedCultureIDs.Add("ro");
            this.m_supportedCultureIDs.Add("ru");
            this.m_supportedCultureIDs.Add("sr");
            this.m_supportedCultureIDs.Add("sk");
            this.m_supportedCultureIDs.Add("sv");
            this.m_supportedCultureIDs.Add("es");
            this.m_supportedCultureIDs.Add("tr");
        }

        /// <summary>
        /// Adds the sentinel first and then every genre, pairing a localized label with the literal
        /// value written after "genre:" in the URL. Finally it marks the sentinel as both clicked
        /// and checked, so a fresh dialog starts without a genre filter.
        /// </summary>
        private void fillGoogleGenres()
        {
            this.m_genreDropDown.MenuStrip.Items.Add(this.m_defaultGenre);
            this.m_genreDropDown.MenuStrip.Items.Add(new GoogleGenreItem(ResourceMgr.Main.Localized("GoogleVideoGenreEducational"), "educational"));
            this.m_genreDropDown.MenuStrip.Items.Add(new GoogleGenreItem(ResourceMgr.Main.Localized("GoogleVideoGenreInstructional"), "instructional"));
            this.m_genreDropDown.MenuStrip.Items.Add(new GoogleGenreItem(ResourceMgr.Main.Localized("GoogleVideoGenreStockFootage"), "stock_footage"));
            this.m_genreDropDown.MenuStrip.Items.Add(new GoogleGenreItem(ResourceMgr.Main.Localized("GoogleVideoGenreComedy"), "comedy"));
            this.m_genreDropDown.MenuStrip.Items.Add(new GoogleGenreItem(ResourceMgr.Main.Localized("GoogleVideoGenreMatureAdult"), "mature_adult"));
            this.m_genreDropDown.MenuStrip.Items.Add(new GoogleGenreItem(ResourceMgr.Main.Localized("GoogleVideoGenreScienceAndTechnology"), "sci_tech"));
            this.m_genreDropDown.MenuStrip.Items.Add(new GoogleGenreItem(ResourceMgr.Main.Localized("GoogleVideoGenreAdsAndPromotions"), "ad_promo"));
            this.m_genreDropDown.MenuStrip.Items.Add(new GoogleGenreItem(ResourceMgr.Main.Localized("GoogleVideoGenreNews"), "news"));
            this.m_genreDropDown.MenuStrip.Items.Add(new GoogleGenreItem(ResourceMgr.Main.Localized("GoogleVideoGenreAnimation"), "animation"));
            this.m_genreDropDown.MenuStrip.Items.Add(new GoogleGenreItem(ResourceMgr.Main.Localized("GoogleVideoGenreSports"), "sports"));
            this.m_genreDropDown.MenuStrip.Items.Add(new GoogleGenreItem(ResourceMgr.Main.Localized("GoogleVideoGenreHomeVideo"), "home_video"));
            this.m_genreDropDown.MenuStrip.Items.Add(new GoogleGenreItem(ResourceMgr.Main.Localized("GoogleVideoGenreDocumentary"), "documentary"));
            this.m_genreDropDown.MenuStrip.Items.Add(new GoogleGenreItem(ResourceMgr.Main.Localized("GoogleVideoGenreBusiness"), "business"));
            this.m_genreDropDown.MenuStrip.Items.Add(new GoogleGenreItem(ResourceMgr.Main.Localized("GoogleVideoGenreDance"), "dance"));
            this.m_genreDropDown.MenuStrip.Items.Add(new GoogleGenreItem(ResourceMgr.Main.Localized("GoogleVideoGenreDrama"), "drama"));
            this.m_genreDropDown.MenuStrip.Items.Add(new GoogleGenreItem(ResourceMgr.Main.Localized("GoogleVideoGenreForeign"), "foreign"));
            this.m_genreDropDown.MenuStrip.Items.Add(new GoogleGenreItem(ResourceMgr.Main.Localized("GoogleVideoGenreGaming"), "gaming"));
            this.m_genreDropDown.MenuStrip.Items.Add(new GoogleGenreItem(ResourceMgr.Main.Localized("GoogleVideoGenreHorror"), "horror"));
            this.m_genreDropDown.MenuStrip.Items.Add(new GoogleGenreItem(ResourceMgr.Main.Localized("GoogleVideoGenreMovieTrailer"), "movie_trailer"));
            this.m_genreDropDown.MenuStrip.Items.Add(new GoogleGenreItem(ResourceMgr.Main.Localized("GoogleVideoGenreNature"), "nature"));
            this.m_genreDropDown.MenuStrip.Items.Add(new GoogleGenreItem(ResourceMgr.Main.Localized("GoogleVideoGenrePolitical"), "political"));
            this.m_genreDropDown.MenuStrip.Items.Add(new GoogleGenreItem(ResourceMgr.Main.Localized("GoogleVideoGenreReligious"), "religious"));
            this.m_genreDropDown.MenuStrip.Items.Add(new GoogleGenreItem(ResourceMgr.Main.Localized("GoogleVideoGenreRomance"), "romance"));
            this.m_genreDropDown.MenuStrip.Items.Add(new GoogleGenreItem(ResourceMgr.Main.Localized("GoogleVideoGenreSpecialInterest"), "special_int"));
            this.m_genreDropDown.MenuStrip.Items.Add(new GoogleGenreItem(ResourceMgr.Main.Localized("GoogleVideoGenreThriller"), "thriller"));
            this.m_genreDropDown.MenuStrip.Items.Add(new GoogleGenreItem(ResourceMgr.Main.Localized("GoogleVideoGenreTravel"), "travel"));
            this.m_genreDropDown.MenuStrip.Items.Add(new GoogleGenreItem(ResourceMgr.Main.Localized("GoogleVideoGenreTVShow"), "TV_show"));
            this.m_genreDropDown.MenuStrip.Items.Add(new GoogleGenreItem(ResourceMgr.Main.Localized("GoogleVideoGenreWestern"), "western"));
            this.m_genreDropDown.MenuStrip.Items.Add(new GoogleGenreItem(ResourceMgr.Main.Localized("GoogleVideoGenreMovieShort"), "movie_short"));
            this.m_genreDropDown.MenuStrip.Items.Add(new GoogleGenreItem(ResourceMgr.Main.Localized("GoogleVideoGenreMovieFeature"), "movie_feature"));
            this.m_genreDropDown.MenuStrip.Items.Add(new GoogleGenreItem(ResourceMgr.Main.Localized("GoogleVideoGenreFaithAndSpirituality"), "faith_spirit"));
            this.m_genreDropDown.MenuStrip.Items.Add(new GoogleGenreItem(ResourceMgr.Main.Localized("GoogleVideoGenreGayAndLesbian"), "gay_lesbian"));
            this.m_genreDropDown.MenuStrip.Items.Add(new GoogleGenreItem(ResourceMgr.Main.Localized("GoogleVideoGenreScienceFictionAndFantasy"), "science_fiction"));
            this.m_genreDropDown.MenuStrip.Items.Add(new GoogleGenreItem(ResourceMgr.Main.Localized("GoogleVideoGenreActionAndAdventure"), "action_adv"));
            this.m_genreDropDown.MenuStrip.Items.Add(new GoogleGenreItem(ResourceMgr.Main.Localized("GoogleVideoGenreChildrenAndFamily"), "CHILDRENS"));
            this.m_genreDropDown.MenuStrip.Items.Add(new GoogleGenreItem(ResourceMgr.Main.Localized("GoogleVideoGenreArtAndExperimental"), "ART_EXPR"));
            this.m_genreDropDown.MenuStrip.Items.Add(new GoogleGenreItem(ResourceMgr.Main.Localized("GoogleVideoGenreHealthAndFitness"), "FITNESS"));
            this.m_genreDropDown.MenuStrip.Items.Add(new GoogleGenreItem(ResourceMgr.Main.Localized("GoogleVideoGenreIndependant"), "Independant"));

            // Setting ItemClicked directly does not go through genreDropDown_MenuItemClicked, so
            // the check mark is set by hand on the next line.
            this.m_genreDropDown.ItemClicked = m_defaultGenre;
            m_defaultGenre.Checked = true;
        }

        /// <summary>
        /// Same pattern as fillGoogleGenres: sentinel first, then the type items whose values
        /// follow "type:" in the URL, with the sentinel preselected.
        /// </summary>
        private void fillGoogleTypes()
        {
            this.m_typeDropDown.MenuStrip.Items.Add(m_defaultType);
            this.m_typeDropDown.MenuStrip.Items.Add(new GoogleTypeItem(ResourceMgr.Main.Localized("GoogleVideoTypeMovie"), "movie"));
            this.m_typeDropDown.MenuStrip.Items.Add(new GoogleTypeItem(ResourceMgr.Main.Localized("GoogleVideoTypeSports"), "sports"));
            this.m_typeDropDown.MenuStrip.Items.Add(new GoogleTypeItem(ResourceMgr.Main.Localized("GoogleVideoTypeTVShows"), "tvshow"));
            this.m_typeDropDown.MenuStrip.Items.Add(new GoogleTypeItem(ResourceMgr.Main.Localized("GoogleVideoTypeGooglePick"), "gpick"));
            this.m_typeDropDown.MenuStrip.Items.Add(new GoogleTypeItem(ResourceMgr.Main.Localized("GoogleVideoTypeMusicVideo"), "music_video"));

            this.m_typeDropDown.ItemClicked = m_defaultType;
            m_defaultType.Checked = true;
        }

        /// <summary>
        /// Builds the language menu and preselects the entry for the current UI culture when one
        /// exists. Each menu label is the culture's DisplayName, while the value kept for the URL
        /// is the code from m_supportedCultureIDs.
        /// </summary>
        private void fillGoogleLanguages()
        {
            string strCultureString;

            // find are stab for Any Language selection
            m_languageDropDown.MenuStrip.Items.Add(m_anyLanguage);

            // fill the known culture strings
            foreach (string strCulture in m_supportedCultureIDs)
            {
                // Throws CultureNotFoundException if a code in the list is unknown to the runtime,
                // which would abort the constructor.
                CultureInfo cultureInfo = new CultureInfo(strCulture);
                strCultureString = strCulture;
                // Hebrew is listed as "he" for CultureInfo, but its menu item carries "iw" as the
                // code sent in the URL.
                if (strCulture == "he")
                    strCultureString = "iw";

                m_languageDropDown.MenuStrip.Items.Add(
                   new GoogleLanguageItem(cultureInfo.DisplayName, strCultureString)
                );
            }

            // select the default language
            string strThisCultureString = System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;

            // Chinese needs its region to pick between the two variants, so the full culture name
            // is used instead. For example, with UI culture zh-TW the name "zh-TW" matches the
            // "zh-tw" item case-insensitively; for fr-FR the two-letter "fr" matches directly.
            if (strThisCultureString == "zh")
                strThisCultureString = Thread.CurrentThread.CurrentUICulture.Name;

            // The foreach casts every menu item to GoogleLanguageItem, so only that item type may
            // be added to this menu. If no item matches, nothing is selected here, and
            // getGoogleFeedURL adds no language parameter unless ItemClicked holds a language
            // item.
            foreach (GoogleLanguageItem item in m_languageDropDown.MenuStrip.Items)
                if (string.Equals(item.CultureString, strThisCultureString, StringComparison.OrdinalIgnoreCase))
                {
                    this.selectGoogleLanguage(item);
                    break;
                }
        }

        /// <summary>
        /// Runs when OK is clicked, filling FeedUrl and FeedName before the modal dialog returns.
        /// The search text is trimmed first so surrounding blanks do not become '+' signs in the
        /// URL or padding in the name.
        /// </summary>
        void okButton_Click(object sender, EventArgs e)
        {
            m_txtGoogleSearchTerms.Text = m_txtGoogleSearchTerms.Text.Trim();
            m_theFeedUrl = getGoogleFeedURL();
            if (m_log.IsDebugEnabled)
                m_log.Debug("Custom feed URL: -> " + m_theFeedUrl);
            // Read after the URL is built; both builders use the trimmed text and the current menu
            // selections.
            m_feedName = this.getFriendlyFeedName();
            if (m_log.IsDebugEnabled)
                m_log.Debug("Custom feed Name: " + m_feedName);
        }

        /// <summary>
        /// Composes a friendly feed name based on options in the dialog
        /// </summary>
        /// <returns>The composed feed name</returns>
        String getFriendlyFeedName()
        {
            // The feed name is "(none)" only when terms, genre and type are all at their defaults;
            // language is ignored in the name. Otherwise the parts are joined with spaces. For
            // example, terms "cats", genre News and type Movie give "cats News Movie", and genre
            // News alone gives " News" with a leading space. The result is then placed into the
            // localized "GoogleVideo_0" format string at {0}.
            StringBuilder sb = new StringBuilder();

            // only the default case
            if ((m_txtGoogleSearchTerms.Text.Length > 0) || (m_genreDropDown.ItemClicked != m_defaultGenre) || (m_typeDropDown.ItemClicked != m_defaultType))
            {
                // Add the search terms
                if (m_txtGoogleSearchTerms.Text.Length > 0)
                    sb.Append(m_txtGoogleSearchTerms.Text);

                // the genre part
                if (m_genreDropDown.ItemClicked != m_defaultGenre)
                {
                    // The "as" cast leaves the genre out of the name if ItemClicked is not a genre
                    // item.
                    GoogleGenreItem genreItem = m_genreDropDown.ItemClicked as GoogleGenreItem;
                    if (genreItem != null)
                        sb.AppendFormat(" {0}", genreItem.DisplayText);
                }

                // the type
                if (m_typeDropDown.ItemClicked != m_defaultType)
                {
                    GoogleTypeItem typeItem = m_typeDropDown.ItemClicked as GoogleTypeItem;
                    if (typeItem != null)
                        sb.AppendFormat(" {0}", typeItem.DisplayText);
                }
            }
            else
                sb.Append(ResourceMgr.Main.Localized("ParenNoneParen"));

            // The StringBuilder is formatted through its ToString, so sb supplies the whole
            // composed text.
            return string.Format(ResourceMgr.Main.Localized("GoogleVideo_0"), sb);
        }

        /// <summary>
        /// Composes a Google Video RSS Feed URL based on options in the dialog
        /// </summary>
        /// <returns>The composed Google Video Feed URL</returns>
        String getGoogleFeedURL()
        {
            // Builds the query in a fixed order: q (terms, then +genre:, then +type:), then lr,
            // then output=rss. bAppended records whether '?' has been written, so each later
            // parameter picks '&' or '?'. Example: terms "cats dogs", genre news, type movie and
            // French give the base path followed by
            // "?q=cats+dogs+genre:news+type:movie&lr=lang_fr&output=rss". All defaults give just
            // "?output=rss" after the base path.
            string strTerms = m_txtGoogleSearchTerms.Text;
            bool bAppended = false;
            StringBuilder sb = new StringBuilder("http://video.google.com/videosearch");

            // only the default case just use the feed home URL
            if ((m_txtGoogleSearchTerms.Text.Length > 0) || (m_genreDropDown.ItemClicked != m_defaultGenre) || (m_typeDropDown.ItemClicked != m_defaultType))
            {
                // The q parameter is opened only when at least one of terms, genre or type is set;
                // a genre alone yields "?q=+genre:news".
                sb.Append("?q=");
                bAppended = true;
            }

            // Add the search terms
            if (strTerms.Length > 0)
            {
                // Only spaces become '+'; other characters stay as typed and are dealt with by the
                // escaping step at the end.
                if (strTerms.Contains(" "))
                    strTerms = strTerms.Replace(' ', '+');

                sb.Append(strTerms);
            }

            // the genre part
            if (m_genreDropDown.ItemClicked != m_defaultGenre)
            {
                GoogleGenreItem genreItem = m_genreDropDown.ItemClicked as GoogleGenreItem;
                if (genreItem != null)
                    sb.AppendFormat("+genre:{0}", genreItem.GenreText);
            }

            // the type
            if (m_typeDropDown.ItemClicked != m_defaultType)
            {
                GoogleTypeItem typeItem = m_typeDropDown.ItemClicked as GoogleTypeItem;
                if (typeItem != null)
                    sb.AppendFormat("+type:{0}", typeItem.TypeText);
            }

            // the languages
            if (m_languageDropDown.ItemClicked != m_anyLanguage)
            {
                GoogleLanguageItem languageItem = m_languageDropDown.ItemClicked as GoogleLanguageItem;
                if (languageItem != null)
                {
                    // Uses the item's URL code, which is "iw" for Hebrew and "zh-cn" or "zh-tw"
                    // for Chinese.
                    sb.AppendFormat("{0}lr=lang_{1}", (bAppended ? "&" : "?"), languageItem.CultureString);
                    bAppended = true;
                }
            }

            sb.AppendFormat("{0}output=rss", (bAppended ? "&" : "?"));

            string url = sb.ToString();
            // If the composed string is not a well-formed absolute URI, for example because the
            // terms contain non-ASCII letters or quotes, EscapeUriString percent-encodes those
            // characters. Reserved characters such as '&' typed into the terms are left as they
            // are.
            if (!System.Uri.IsWellFormedUriString(url, UriKind.Absolute))
                // fix up it up
                url = Uri.EscapeUriString(url);

            return url;
        }

        /// <summary>
        /// Builds the URL from the current selections without storing it, and asks the shell to
        /// open it, normally in the default browser. A shell failure is only logged as a warning,
        /// so the dialog stays open and usable.
        /// </summary>
        private void m_btnPreview_Click(object sender, EventArgs e)
        {
            String url = getGoogleFeedURL();
            if (url.Length > 0)
            {
                try
                {
                    ShellHelper.ShellExecute(IntPtr.Zero, ShellHelper.ShellVerb.Open, url, "", "");
                }
                catch (Exception ex)
                {
                    if (m_log.IsWarnEnabled)
                        m_log.Warn("Unable to preview feed", ex);
                }
            }
        }

        /// <summary>
        /// Runs on each layout of the label panel and widens every label to the widest one so the
        /// controls beside them line up. Labels are never narrowed. For example, widths 60, 85 and
        /// 70 become 85, 85 and 85. A later layout pass finds nothing narrower and changes nothing.
        /// </summary>
        private void labelPanel_Layout(object sender, LayoutEventArgs e)
        {
            int maxWidth = 0;
            foreach (Control label in labelPanel.Controls)
                if (label.Width > maxWidth)
                    maxWidth = label.Width;

            foreach (Control label in labelPanel.Controls)
                if (label.Width < maxWidth)
                    label.Width = maxWidth;
        }

        /// <summary>
        /// Does by hand what languageDropDown_MenuItemClicked does on a click, except it only sets
        /// the check on the chosen item rather than clearing the others. It is used once at
        /// startup, when no other item is checked yet.
        /// </summary>
        private void selectGoogleLanguage(GoogleLanguageItem languageItem)
        {
            m_languageDropDown.ItemClicked = languageItem;
            languageItem.Checked = true;
            this.m_languageDropDown.Text = languageItem.Language;
        }

        /// <summary>
        /// Reads the selection from ItemClicked rather than from sender, then checks only that item
        /// and unchecks the rest. The loop casts every menu item to GoogleGenreItem, so the menu
        /// must hold only that type.
        /// </summary>
        void genreDropDown_MenuItemClicked(object sender, EventArgs e)
        {
            GoogleGenreItem item = m_genreDropDown.ItemClicked as GoogleGenreItem;
            if (item != null)
            {
                foreach (GoogleGenreItem it in m_genreDropDown.MenuStrip.Items)
                    it.Checked = (it == item);

                this.m_genreDropDown.Text = item.DisplayText;
            }
        }

        /// <summary>
        /// Same single-check logic as the genre handler, applied to the type menu.
        /// </summary>
        void typeDropDown_MenuItemClicked(object sender, EventArgs e)
        {
            GoogleTypeItem item = m_typeDropDown.ItemClicked as GoogleTypeItem;
            if (item != null)
            {
                foreach (GoogleTypeItem it in m_typeDropDown.MenuStrip.Items)
                    it.Checked = (it == item);

                this.m_typeDropDown.Text = item.DisplayText;
            }
        }

        /// <summary>
        /// Same single-check logic for the language menu, showing the item's Language text on the
        /// button.
        /// </summary>
        void languageDropDown_MenuItemClicked(object sender, EventArgs e)
        {
            GoogleLanguageItem item = m_languageDropDown.ItemClicked as GoogleLanguageItem;
            if (item != null)
            {
                foreach (GoogleLanguageItem it in m_languageDropDown.MenuStrip.Items)
                    it.Checked = (it == item);

                this.m_languageDropDown.Text = item.Language;
            }
        }

        /// <summary>
        /// Opens the string kept in the clicked control's Tag through the shell. A Tag that is not
        /// a string gives null and nothing is opened. If sender is not a Control, strTag keeps
        /// String.Empty, which is not null, so the shell call still runs.
        /// </summary>
        void googleVideoHomePage_Click(object sender, EventArgs e)
        {
            Control control = sender as Control;
            string strTag = string.Empty;
            if (control != null)
                strTag = control.Tag as string;

            if (strTag != null)
                ShellHelper.ShellExecute(IntPtr.Zero, ShellHelper.ShellVerb.Open, strTag, string.Empty, string.Empty);
        }

        /// <summary>
        /// Disposing the components container also disposes the tooltip and the search text box,
        /// both created with it in InitializeComponent.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GoogleVideoRssFeedDlg));
            this.buttonExtender = new MediaManager.GUI.SNButtonExtender();
            this.cancelButton = new MediaManager.GUI.SNButton();
            this.okButton = new MediaManager.GUI.SNButton();
            this.m_lblGoogleSearchTerm = new MediaManager.GUI.SNLabel();
            this.m_lblGoogleGenre = new MediaManager.GUI.SNLabel();
            this.m_lblGoogleType = new MediaManager.GUI.SNLabel();
            this.m_lblLanguage = new MediaManager.GUI.SNLabel();
            this.m_btnPreview = new MediaManager.GUI.SNButton();
            this.m_genreDropDown = new MediaManager.GUI.SNButtonDropDown();
            this.m_typeDropDown = new MediaManager.GUI.SNButtonDropDown();
            this.m_languageDropDown = new MediaManager.GUI.SNButtonDropDown();
            this.m_googleVideoHome = new MediaManager.GUI.SNLabel();
            this.checkboxExtender = new MediaManager.GUI.SNButtonExtender();
            this.gradientPanel = new MediaManager.GUI.SNPanel();
            this.mainControlPanel = new MediaManager.GUI.SNPanel();
            this.m_txtGoogleSearchTerms = new MediaManager.GUI.SNTextBoxTranslucent(this.components);
            this.labelPanel = new MediaManager.GUI.SNPanel();
            this.bottomButtonPanel = new MediaManager.GUI.SNPanel();
            this.m_toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.labelExtender = new MediaManager.GUI.SNButtonExtender();
            ((System.ComponentModel.ISupportInitialize)(this.m_buttonExtender)).BeginInit();
            this.m_titlePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.buttonExtender)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkboxExtender)).BeginInit();
            this.gradientPanel.SuspendLayout();
            this.mainControlPanel.SuspendLayout();
            this.labelPanel.SuspendLayout();
            this.bottomButtonPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.labelExtender)).BeginInit();
            this.SuspendLayout();
            // 
            // m_buttonExtender
            // 
            this.m_buttonExtender.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_buttonExtender.TextColors")))};
            // 
            // m_titlePanel
            // 
            resources.ApplyResources(this.m_titlePanel, "m_titlePanel");
            // 
            // m_captionButton
            // 
            resources.ApplyResources(this.m_captionButton, "m_captionButton");
            this.labelExtender.SetDefaultBackdrop(this.m_captionButton, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_captionButton, false);
            this.checkboxExtender.SetDefaultBackdrop(this.m_captionButton, false);
            this.buttonExtender.SetDefaultBackdrop(this.m_captionButton, false);
            this.m_captionButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_captionButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("m_captionButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("m_captionButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("m_captionButton.TextColors3")))};
            // 
            // m_gripperButton
            // 
            resources.ApplyResources(this.m_gripperButton, "m_gripperButton");
            this.m_gripperButton.BackdropImageStrip = global::MediaManager.Properties.Resources.TitleBarGripper;
            this.labelExtender.SetDefaultBackdrop(this.m_gripperButton, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_gripperButton, false);
            this.checkboxExtender.SetDefaultBackdrop(this.m_gripperButton, false);
            this.buttonExtender.SetDefaultBackdrop(this.m_gripperButton, false);
            this.m_gripperButton.EdgeLeft = 6;
            this.m_gripperButton.EdgeRight = 6;
            this.m_gripperButton.StretchBackdrop = false;
            this.m_gripperButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_gripperButton.TextColors")))};
            // 
            // m_borderPanel
            // 
            resources.ApplyResources(this.m_borderPanel, "m_borderPanel");
            this.m_borderPanel.BackdropImage = global::MediaManager.Properties.Resources.App_WindowFrame;
            this.m_borderPanel.EdgeBottom = 2;
            this.m_borderPanel.EdgeLeft = 2;
            this.m_borderPanel.EdgeRight = 2;
            this.m_borderPanel.EdgeTop = 2;
            // 
            // m_borderPanelInactive
            // 
            resources.ApplyResources(this.m_borderPanelInactive, "m_borderPanelInactive");
            this.m_borderPanelInactive.BackdropImage = global::MediaManager.Properties.Resources.App_WindowFrame_Inactive;
            this.m_borderPanelInactive.EdgeBottom = 2;
            this.m_borderPanelInactive.EdgeLeft = 2;
            this.m_borderPanelInactive.EdgeRight = 2;
            this.m_borderPanelInactive.EdgeTop = 2;
            // 
            // m_closeButton
            // 
            resources.ApplyResources(this.m_closeButton, "m_closeButton");
            this.labelExtender.SetDefaultBackdrop(this.m_closeButton, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_closeButton, true);
            this.checkboxExtender.SetDefaultBackdrop(this.m_closeButton, false);
            this.buttonExtender.SetDefaultBackdrop(this.m_closeButton, false);
            this.m_closeButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.TitleBar_Close;
            this.m_closeButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_closeButton.TextColors")))};
            // 
            // m_minButton
            // 
            this.labelExtender.SetDefaultBackdrop(this.m_minButton, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_minButton, true);
            this.checkboxExtender.SetDefaultBackdrop(this.m_minButton, false);
            this.buttonExtender.SetDefaultBackdrop(this.m_minButton, false);
            resources.ApplyResources(this.m_minButton, "m_minButton");
            this.m_minButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_minButton.TextColors")))};
            // 
            // m_maxButton
            // 
            resources.ApplyResources(this.m_maxButton, "m_maxButton");
            this.buttonExtender.SetDefaultBackdrop(this.m_maxButton, false);
            this.labelExtender.SetDefaultBackdrop(this.m_maxButton, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_maxButton, true);
            this.checkboxExtender.SetDefaultBackdrop(this.m_maxButton, false);
            this.m_maxButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_maxButton.TextColors")))};
            // 
            // m_restoreButton
            // 
            this.labelExtender.SetDefaultBackdrop(this.m_restoreButton, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_restoreButton, false);
            this.checkboxExtender.SetDefaultBackdrop(this.m_restoreButton, false);
            this.buttonExtender.SetDefaultBackdrop(this.m_restoreButton, false);
            resources.ApplyResources(this.m_restoreButton, "m_restoreButton");
            this.m_restoreButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_restoreButton.TextColors")))};
            // 
            // m_helpButton
            // 
            resources.ApplyResources(this.m_helpButton, "m_helpButton");
            this.labelExtender.SetDefaultBackdrop(this.m_helpButton, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_helpButton, true);
            this.checkboxExtender.SetDefaultBackdrop(this.m_helpButton, false);
            this.buttonExtender.SetDefaultBackdrop(this.m_helpButton, false);
            this.m_helpButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_helpButton.TextColors")))};
            // 
            // m_iconButton
            // 
            resources.ApplyResources(this.m_iconButton, "m_iconButton");
            this.labelExtender.SetDefaultBackdrop(this.m_iconButton, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_iconButton, false);
            this.checkboxExtender.SetDefaultBackdrop(this.m_iconButton, false);
            this.buttonExtender.SetDefaultBackdrop(this.m_iconButton, false);
            this.m_iconButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_iconButton.TextColors")))};
            this.m_iconButton.UseVisualStyleBackColor = false;
            // 
            // buttonExtender
            // 
            this.buttonExtender.EdgeBottom = 12;
            this.buttonExtender.EdgeLeft = 6;
            this.buttonExtender.EdgeRight = 9;
            this.buttonExtender.EdgeTop = 8;
            this.buttonExtender.ImageStrip = global::MediaManager.Properties.Resources.Button_Backgrounds;
            this.buttonExtender.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors7")))};
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.cancelButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.labelExtender.SetDefaultBackdrop(this.cancelButton, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.cancelButton, false);
            this.checkboxExtender.SetDefaultBackdrop(this.cancelButton, false);
            this.buttonExtender.SetDefaultBackdrop(this.cancelButton, true);
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.EdgeBottom = 12;
            this.cancelButton.EdgeLeft = 6;
            this.cancelButton.EdgeRight = 9;
            this.cancelButton.EdgeTop = 8;
            this.cancelButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.PadBottom = 2;
            this.cancelButton.PadRight = 2;
            this.cancelButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("cancelButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("cancelButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("cancelButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("cancelButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("cancelButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("cancelButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("cancelButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("cancelButton.TextColors7")))};
            this.m_toolTip.SetToolTip(this.cancelButton, resources.GetString("cancelButton.ToolTip"));
            this.cancelButton.UseVisualStyleBackColor = false;
            this.cancelButton.WordWrap = false;
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.okButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.okButton, true);
            this.labelExtender.SetDefaultBackdrop(this.okButton, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.okButton, false);
            this.checkboxExtender.SetDefaultBackdrop(this.okButton, false);
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.EdgeBottom = 12;
            this.okButton.EdgeLeft = 6;
            this.okButton.EdgeRight = 9;
            this.okButton.EdgeTop = 8;
            this.okButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.okButton.Name = "okButton";
            this.okButton.PadBottom = 2;
            this.okButton.PadRight = 2;
            this.okButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("okButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("okButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("okButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("okButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("okButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("okButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("okButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("okButton.TextColors7")))};
            this.m_toolTip.SetToolTip(this.okButton, resources.GetString("okButton.ToolTip"));
            this.okButton.UseVisualStyleBackColor = false;
            this.okButton.WordWrap = false;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // m_lblGoogleSearchTerm
            // 
            resources.ApplyResources(this.m_lblGoogleSearchTerm, "m_lblGoogleSearchTerm");
            this.m_lblGoogleSearchTerm.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.m_lblGoogleSearchTerm.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.labelExtender.SetDefaultBackdrop(this.m_lblGoogleSearchTerm, true);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_lblGoogleSearchTerm, false);
            this.checkboxExtender.SetDefaultBackdrop(this.m_lblGoogleSearchTerm, false);
            this.buttonExtender.SetDefaultBackdrop(this.m_lblGoogleSearchTerm, false);
            this.m_lblGoogleSearchTerm.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.m_lblGoogleSearchTerm.Name = "m_lblGoogleSearchTerm";
            this.m_lblGoogleSearchTerm.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_lblGoogleSearchTerm.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("m_lblGoogleSearchTerm.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("m_lblGoogleSearchTerm.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("m_lblGoogleSearchTerm.TextColors3")))};
            this.m_lblGoogleSearchTerm.UseVisualStyleBackColor = false;
            this.m_lblGoogleSearchTerm.WordWrap = false;
            // 
            // m_lblGoogleGenre
            // 
            resources.ApplyResources(this.m_lblGoogleGenre, "m_lblGoogleGenre");
            this.m_lblGoogleGenre.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.m_lblGoogleGenre.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.labelExtender.SetDefaultBackdrop(this.m_lblGoogleGenre, true);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_lblGoogleGenre, false);
            this.checkboxExtender.SetDefaultBackdrop(this.m_lblGoogleGenre, false);
            this.buttonExtender.SetDefaultBackdrop(this.m_lblGoogleGenre, false);
            this.m_lblGoogleGenre.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.m_lblGoogleGenre.Name = "m_lblGoogleGenre";
            this.m_lblGoogleGenre.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_lblGoogleGenre.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("m_lblGoogleGenre.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("m_lblGoogleGenre.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("m_lblGoogleGenre.TextColors3")))};
            this.m_lblGoogleGenre.UseVisualStyleBackColor = false;
            this.m_lblGoogleGenre.WordWrap = false;
            // 
            // m_lblGoogleType
            // 
            resources.ApplyResources(this.m_lblGoogleType, "m_lblGoogleType");
            this.m_lblGoogleType.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.m_lblGoogleType.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.labelExtender.SetDefaultBackdrop(this.m_lblGoogleType, true);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_lblGoogleType, false);
            this.checkboxExtender.SetDefaultBackdrop(this.m_lblGoogleType, false);
            this.buttonExtender.SetDefaultBackdrop(this.m_lblGoogleType, false);
            this.m_lblGoogleType.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.m_lblGoogleType.Name = "m_lblGoogleType";
            this.m_lblGoogleType.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_lblGoogleType.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("m_lblGoogleType.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("m_lblGoogleType.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("m_lblGoogleType.TextColors3")))};
            this.m_lblGoogleType.UseVisualStyleBackColor = false;
            this.m_lblGoogleType.WordWrap = false;
            // 
            // m_lblLanguage
            // 
            resources.ApplyResources(this.m_lblLanguage, "m_lblLanguage");
            this.m_lblLanguage.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.m_lblLanguage.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.labelExtender.SetDefaultBackdrop(this.m_lblLanguage, true);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_lblLanguage, false);
            this.checkboxExtender.SetDefaultBackdrop(this.m_lblLanguage, false);
            this.buttonExtender.SetDefaultBackdrop(this.m_lblLanguage, false);
            this.m_lblLanguage.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.m_lblLanguage.Name = "m_lblLanguage";
            this.m_lblLanguage.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_lblLanguage.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("m_lblLanguage.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("m_lblLanguage.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("m_lblLanguage.TextColors3")))};
            this.m_lblLanguage.UseVisualStyleBackColor = false;
            this.m_lblLanguage.WordWrap = false;
            // 
            // m_btnPreview
            // 
            resources.ApplyResources(this.m_btnPreview, "m_btnPreview");
            this.m_btnPreview.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.m_btnPreview.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.labelExtender.SetDefaultBackdrop(this.m_btnPreview, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_btnPreview, false);
            this.checkboxExtender.SetDefaultBackdrop(this.m_btnPreview, false);
            this.buttonExtender.SetDefaultBackdrop(this.m_btnPreview, true);
            this.m_btnPreview.EdgeBottom = 12;
            this.m_btnPreview.EdgeLeft = 6;
            this.m_btnPreview.EdgeRight = 9;
            this.m_btnPreview.EdgeTop = 8;
            this.m_btnPreview.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.m_btnPreview.Name = "m_btnPreview";
            this.m_btnPreview.PadBottom = 2;
            this.m_btnPreview.PadRight = 2;
            this.m_btnPreview.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_btnPreview.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("m_btnPreview.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("m_btnPreview.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("m_btnPreview.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("m_btnPreview.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("m_btnPreview.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("m_btnPreview.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("m_btnPreview.TextColors7")))};
            this.m_toolTip.SetToolTip(this.m_btnPreview, resources.GetString("m_btnPreview.ToolTip"));
            this.m_btnPreview.UseVisualStyleBackColor = false;
            this.m_btnPreview.WordWrap = false;
            this.m_btnPreview.Click += new System.EventHandler(this.m_btnPreview_Click);
            // 
            // m_genreDropDown
            // 
            resources.ApplyResources(this.m_genreDropDown, "m_genreDropDown");
            this.m_genreDropDown.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.m_genreDropDown.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.labelExtender.SetDefaultBackdrop(this.m_genreDropDown, false);
            this.buttonExtender.SetDefaultBackdrop(this.m_genreDropDown, true);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_genreDropDown, false);
            this.checkboxExtender.SetDefaultBackdrop(this.m_genreDropDown, false);
            this.m_genreDropDown.EdgeBottom = 12;
            this.m_genreDropDown.EdgeLeft = 6;
            this.m_genreDropDown.EdgeRight = 9;
            this.m_genreDropDown.EdgeTop = 8;
            this.m_genreDropDown.Image = global::MediaManager.Properties.Resources.ComboButton_Arrow;
            this.m_genreDropDown.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.m_genreDropDown.MenuStrip.Name = "";
            this.m_genreDropDown.Name = "m_genreDropDown";
            this.m_genreDropDown.PadBottom = 2;
            this.m_genreDropDown.PadLeft = 2;
            this.m_genreDropDown.PadRight = 6;
            this.m_genreDropDown.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_genreDropDown.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("m_genreDropDown.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("m_genreDropDown.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("m_genreDropDown.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("m_genreDropDown.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("m_genreDropDown.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("m_genreDropDown.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("m_genreDropDown.TextColors7")))};
            this.m_toolTip.SetToolTip(this.m_genreDropDown, resources.GetString("m_genreDropDown.ToolTip"));
            this.m_genreDropDown.UseVisualStyleBackColor = false;
            this.m_genreDropDown.WordWrap = false;
            m_genreDropDown.MenuItemClicked += new EventHandler(genreDropDown_MenuItemClicked);
            // 
            // m_typeDropDown
            // 
            resources.ApplyResources(this.m_typeDropDown, "m_typeDropDown");
            this.m_typeDropDown.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.m_typeDropDown.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.labelExtender.SetDefaultBackdrop(this.m_typeDropDown, false);
            this.buttonExtender.SetDefaultBackdrop(this.m_typeDropDown, true);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_typeDropDown, false);
            this.checkboxExtender.SetDefaultBackdrop(this.m_typeDropDown, false);
            this.m_typeDropDown.EdgeBottom = 12;
            this.m_typeDropDown.EdgeLeft = 6;
            this.m_typeDropDown.EdgeRight = 9;
            this.m_typeDropDown.EdgeTop = 8;
            this.m_typeDropDown.Image = global::MediaManager.Properties.Resources.ComboButton_Arrow;
            this.m_typeDropDown.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.m_typeDropDown.MenuStrip.Name = "";
            this.m_typeDropDown.Name = "m_typeDropDown";
            this.m_typeDropDown.PadBottom = 2;
            this.m_typeDropDown.PadLeft = 2;
            this.m_typeDropDown.PadRight = 6;
            this.m_typeDropDown.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_typeDropDown.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("m_typeDropDown.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("m_typeDropDown.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("m_typeDropDown.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("m_typeDropDown.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("m_typeDropDown.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("m_typeDropDown.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("m_typeDropDown.TextColors7")))};
            this.m_toolTip.SetToolTip(this.m_typeDropDown, resources.GetString("m_typeDropDown.ToolTip"));
            this.m_typeDropDown.UseVisualStyleBackColor = false;
            this.m_typeDropDown.WordWrap = false;
            m_typeDropDown.MenuItemClicked += new EventHandler(typeDropDown_MenuItemClicked);
            // 
            // m_languageDropDown
            // 
            resources.ApplyResources(this.m_languageDropDown, "m_languageDropDown");
            this.m_languageDropDown.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.m_languageDropDown.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.labelExtender.SetDefaultBackdrop(this.m_languageDropDown, false);
            this.buttonExtender.SetDefaultBackdrop(this.m_languageDropDown, true);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_languageDropDown, false);
            this.checkboxExtender.SetDefaultBackdrop(this.m_languageDropDown, false);
            this.m_languageDropDown.EdgeBottom = 12;
            this.m_languageDropDown.EdgeLeft = 6;
            this.m_languageDropDown.EdgeRight = 9;
            this.m_languageDropDown.EdgeTop = 8;
            this.m_languageDropDown.Image = global::MediaManager.Properties.Resources.ComboButton_Arrow;
            this.m_languageDropDown.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.m_languageDropDown.MenuStrip.Name = "";
            this.m_languageDropDown.Name = "m_languageDropDown";
            this.m_languageDropDown.PadBottom = 2;
            this.m_languageDropDown.PadLeft = 2;
            this.m_languageDropDown.PadRight = 6;
            this.m_languageDropDown.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_languageDropDown.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("m_languageDropDown.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("m_languageDropDown.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("m_languageDropDown.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("m_languageDropDown.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("m_languageDropDown.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("m_languageDropDown.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("m_languageDropDown.TextColors7")))};
            this.m_toolTip.SetToolTip(this.m_languageDropDown, resources.GetString("m_languageDropDown.ToolTip"));
            this.m_languageDropDown.UseVisualStyleBackColor = false;
            this.m_languageDropDown.WordWrap = false;
            m_languageDropDown.MenuItemClicked += new EventHandler(languageDropDown_MenuItemClicked);
            // 
            // m_googleVideoHome
            // 
            resources.ApplyResources(this.m_googleVideoHome, "m_googleVideoHome");
            this.m_googleVideoHome.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.m_googleVideoHome.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.m_googleVideoHome.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelExtender.SetDefaultBackdrop(this.m_googleVideoHome, true);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_googleVideoHome, false);
            this.checkboxExtender.SetDefaultBackdrop(this.m_googleVideoHome, false);
            this.buttonExtender.SetDefaultBackdrop(this.m_googleVideoHome, false);
            this.m_googleVideoHome.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.m_googleVideoHome.Name = "m_googleVideoHome";
            this.m_googleVideoHome.Tag = "http://www.google.com/video";
            this.m_googleVideoHome.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_googleVideoHome.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("m_googleVideoHome.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("m_googleVideoHome.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("m_googleVideoHome.TextColors3")))};
            this.m_googleVideoHome.UseVisualStyleBackColor = false;
            this.m_googleVideoHome.Click += new System.EventHandler(this.googleVideoHomePage_Click);
            // 
            // checkboxExtender
            // 
            this.checkboxExtender.ImageStrip = global::MediaManager.Properties.Resources.CheckBoxBackground;
            this.checkboxExtender.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("checkboxExtender.TextColors")))};
            // 
            // gradientPanel
            // 
            this.gradientPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.gradientPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.gradientPanel.Controls.Add(this.mainControlPanel);
            this.gradientPanel.Controls.Add(this.labelPanel);
            this.gradientPanel.Controls.Add(this.bottomButtonPanel);
            resources.ApplyResources(this.gradientPanel, "gradientPanel");
            this.gradientPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.gradientPanel.Name = "gradientPanel";
            // 
            // mainControlPanel
            // 
            this.mainControlPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.mainControlPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.mainControlPanel.Controls.Add(this.m_languageDropDown);
            this.mainControlPanel.Controls.Add(this.m_typeDropDown);
            this.mainControlPanel.Controls.Add(this.m_genreDropDown);
            this.mainControlPanel.Controls.Add(this.m_txtGoogleSearchTerms);
            resources.ApplyResources(this.mainControlPanel, "mainControlPanel");
            this.mainControlPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.mainControlPanel.Name = "mainControlPanel";
            // 
            // m_txtGoogleSearchTerms
            // 
            resources.ApplyResources(this.m_txtGoogleSearchTerms, "m_txtGoogleSearchTerms");
            this.m_txtGoogleSearchTerms.Name = "m_txtGoogleSearchTerms";
            this.m_toolTip.SetToolTip(this.m_txtGoogleSearchTerms, resources.GetString("m_txtGoogleSearchTerms.ToolTip"));
            // 
            // labelPanel
            // 
            resources.ApplyResources(this.labelPanel, "labelPanel");
            this.labelPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.labelPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.labelPanel.Controls.Add(this.m_lblGoogleSearchTerm);
            this.labelPanel.Controls.Add(this.m_lblGoogleGenre);
            this.labelPanel.Controls.Add(this.m_lblGoogleType);
            this.labelPanel.Controls.Add(this.m_lblLanguage);
            this.labelPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.labelPanel.Name = "labelPanel";
            this.labelPanel.Layout += new System.Windows.Forms.LayoutEventHandler(this.labelPanel_Layout);
            // 
            // bottomButtonPanel
            // 
            this.bottomButtonPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.bottomButtonPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.bottomButtonPanel.Controls.Add(this.m_googleVideoHome);
            this.bottomButtonPanel.Controls.Add(this.okButton);
            this.bottomButtonPanel.Controls.Add(this.cancelButton);
            this.bottomButtonPanel.Controls.Add(this.m_btnPreview);
            resources.ApplyResources(this.bottomButtonPanel, "bottomButtonPanel");
            this.bottomButtonPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.bottomButtonPanel.Name = "bottomButtonPanel";
            // 
            // labelExtender
            // 
            this.labelExtender.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("labelExtender.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("labelExtender.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("labelExtender.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("labelExtender.TextColors3")))};
            // 
            // GoogleVideoRssFeedDlg
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.cancelButton;
            this.ControlBox = false;
            this.Controls.Add(this.gradientPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.HelpButton = false;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GoogleVideoRssFeedDlg";
            this.ShowIcon = false;
            ((System.ComponentModel.ISupportInitialize)(this.m_buttonExtender)).EndInit();
            this.m_titlePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.buttonExtender)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkboxExtender)).EndInit();
            this.gradientPanel.ResumeLayout(false);
            this.gradientPanel.PerformLayout();
            this.mainControlPanel.ResumeLayout(false);
            this.mainControlPanel.PerformLayout();
            this.labelPanel.ResumeLayout(false);
            this.labelPanel.PerformLayout();
            this.bottomButtonPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.labelExtender)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Container for the tooltip and search text box, which register themselves with it on
        /// construction.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private MediaManager.GUI.SNButtonExtender buttonExtender;
        private MediaManager.GUI.SNButtonExtender checkboxExtender;
        private MediaManager.GUI.SNPanel gradientPanel;
        private MediaManager.GUI.SNButton cancelButton;
        private MediaManager.GUI.SNButton okButton;
        private MediaManager.GUI.SNLabel m_lblGoogleSearchTerm;
        private MediaManager.GUI.SNTextBoxTranslucent m_txtGoogleSearchTerms;
        private MediaManager.GUI.SNLabel m_lblLanguage;
        private MediaManager.GUI.SNLabel m_lblGoogleType;
        private MediaManager.GUI.SNLabel m_lblGoogleGenre;
        private MediaManager.GUI.SNButton m_btnPreview;
        private SNPanel bottomButtonPanel;
        private SNPanel mainControlPanel;
        private SNPanel labelPanel;
        /// <summary>
        /// Each drop-down's ItemClicked is the current selection; the URL and name builders read
        /// it, and the click handlers keep the check marks in step with it.
        /// </summary>
        private SNButtonDropDown m_genreDropDown;
        private SNButtonDropDown m_typeDropDown;
        private SNButtonDropDown m_languageDropDown;
        private ToolTip m_toolTip;
        private SNLabel m_googleVideoHome;
        private MediaManager.GUI.SNButtonExtender labelExtender;

        /// <summary>
        /// Menu item pairing a localized label with the value written after "genre:" in the URL.
        /// </summary>
        class GoogleGenreItem : ToolStripMenuItem
        {
            String m_strDisplayText;
            String m_strGenreText;

            public GoogleGenreItem(String displayText, String valueText)
            {
                m_strDisplayText = displayText;
                m_strGenreText = valueText;
                // Goes through the Text override below, so the display text field and the base
                // Text hold the same value from construction on.
                this.Text = displayText;
            }

            public override string ToString()
            {
                return this.DisplayText;
            }

            public String DisplayText
            {
                get { return m_strDisplayText; }
            }

            /// <summary>
            /// Any later change to Text also updates DisplayText, so the button label and the feed
            /// name always show what the menu shows.
            /// </summary>
            public override String Text
            {
                get
                {
                    return base.Text;
                }
                set
                {
                    this.m_strDisplayText = value;
                    base.Text = value;
                }
            }
            public String GenreText
            {
                get { return m_strGenreText; }
            }
        }

        /// <summary>
        /// Menu item pairing a localized label with the value written after "type:" in the URL; its
        /// Text and DisplayText stay in sync the same way as for genres.
        /// </summary>
        class GoogleTypeItem : ToolStripMenuItem
        {
            String m_strDisplayText;
            String m_strTypeText;

            public GoogleTypeItem(String displayText, String valueText)
            {
                m_strDisplayText = displayText;
                m_strTypeText = valueText;
                this.Text = displayText;
            }

            public override string ToString()
            {
                return this.DisplayText;
            }
            public String DisplayText
            {
                get { return m_strDisplayText; }
            }

            public String TypeText
            {
                get { return m_strTypeText; }
            }

            public override String Text
            {
                get
                {
                    return base.Text;
                }
                set
                {
                    this.m_strDisplayText = value;
                    base.Text = value;
                }
            }
        }

        /// <summary>
        /// Menu item pairing a language display name with the code written after "lang_" in the
        /// URL, or an empty code for the "any language" sentinel.
        /// </summary>
        class GoogleLanguageItem : ToolStripMenuItem
        {
            String m_strLanguage;
            String m_strCultureString;

            public GoogleLanguageItem(String strLanguage, String strCultureString)
            {
                m_strLanguage = strLanguage;
                m_strCultureString = strCultureString;
                this.Text = strLanguage;
            }

            public String Language
            {
                get { return m_strLanguage; }
            }

            public String CultureString
            {
                get { return m_strCultureString; }
            }

            public override string ToString()
            {
                return this.Language;
            }

            /// <summary>
            /// Keeps Language equal to Text whenever Text changes, so the button label set in the
            /// handlers matches the menu entry.
            /// </summary>
            public override String Text
            {
                get
                {
                    return base.Text;
                }
                set
                {
                    this.m_strLanguage = value;
                    base.Text = value;
                }
            }
        }

        #region ICustomFeedDialog Members

        /// <summary>
        /// Explicit interface implementation that forwards to Form.ShowDialog, so callers holding
        /// only ICustomFeedDialog can run the dialog and then read FeedUrl and FeedName.
        /// </summary>
        DialogResult ICustomFeedDialog.ShowDialog()
        {
            return this.ShowDialog();
        }

        /// <summary>
        /// Same forwarding with an owner window, so the dialog is modal to that window.
        /// </summary>
        DialogResult ICustomFeedDialog.ShowDialog(IWin32Window owner)
        {
            return this.ShowDialog(owner);
        }

        #endregion
    }
}
