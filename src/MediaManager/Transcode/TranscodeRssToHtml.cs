// framework support
using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Xml;
using System.Xml.Xsl;
using System.Web;
using log4net;

namespace MediaManager.Transcode
{
  /// <summary>
  /// Converts an RSS feed into an HTML page using an XSL stylesheet.
  /// </summary>
  internal class TranscodeRssToHtml : TranscodeBase
  {
    static readonly ILog _log = LogManager.GetLogger(typeof(TranscodeRssToHtml));

    #region Public Methods

    /// <summary>
    /// Indicates whether we can process the specified source destination types.
    /// </summary>
    public override bool CanProcess(string srcDataType, string destDataType)
    {
      bool ok = false;

      if (srcDataType.Equals(".rss", StringComparison.OrdinalIgnoreCase)
        && destDataType.Equals(".htm", StringComparison.OrdinalIgnoreCase))
      {
        ok = true;
      }

      return ok;
    }

    /// <summary>
    /// Executes the job.
    /// </summary>
    public override void DoProcess()
    {
      try
      {
        if (_log.IsInfoEnabled)
            _log.InfoFormat("Starting Transform");

        RssToHtml();

        // adjust our progress to be at 100% in case not every sample was a complete sample
        // and that no one cancelled the job
        if (m_status != EJobStatus.UserAbort && m_status != EJobStatus.ErrorAbort)
        {
          this.BytesProcessed = this.TotalSizeInBytes;
        }

        if (_log.IsInfoEnabled)
            _log.InfoFormat("Transform Complete");
      }
      catch (Exception ex)
      {
        ErrorMessage = string.Format(MediaManager.GUI.ResourceMgr.Main.Localized("CannotConvertFile_0"),
          SourceFilePath);
        if (_log.IsErrorEnabled)
            _log.Error("TranscodeRssToHtml " + ex.Message);
      }
    }

    /// <summary>
    /// The number of available Templates.
    /// </summary>
    public override int TemplateCount
    {
      get
      {
        return 1;
      }
    }

    /// <summary>
    /// TemplateID property.
    /// </summary>
    public override string TemplateID
    {
      get
      {
        return "HTML";
      }
      set
      {
        if (!value.Equals("HTML", StringComparison.OrdinalIgnoreCase))
        {
          if (_log.IsWarnEnabled)
              _log.Warn("Unable to set TemplateID to " + value);
        }
      }
    }

    /// <summary>
    /// Gets a Template ID by index.
    /// </summary>
    /// <returns>The Template ID.</returns>
    public override string GetTemplateID(int idx)
    {
      if (idx != 0)
      {
        return string.Empty;
      }
      return "HTML";
    }

    /// <summary>
    /// Gets a Template Name by index.
    /// </summary>
    /// <returns>The Template Name.</returns>
    public override string GetTemplateName(int idx)
    {
      if (idx != 0)
      {
        return string.Empty;
      }
      return "HTML";
    }

    /// <summary>
    /// Gets a Template Bitrate by index.
    /// </summary>
    /// <returns>The Template Bitrate.</returns>
    public override int GetTemplateBitrate(int idx)
    {
      // doesnt matter
      return 0;
    }

    /// <summary>
    /// Gets the selected Template index.
    /// </summary>
    /// <returns>The index of the selcted template.</returns>
    public override int GetTemplate()
    {
      return 0;
    }

    /// <summary>
    /// Gets the Bitrate in bits per second of the template.
    /// </summary>
    public override int GetBitrate()
    {
      //doesnt matter
      return 0;
    }

    /// <summary>
    /// Selects a template for the job.
    /// </summary>
    /// <param name="idx">An index between 0 and TemplateCount.</param>
    /// <returns>False if index is invalid, true otherwise.</returns>
    public override bool SetTemplate(int idx)
    {
      if (idx != 0)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Selects a template for the job.
    /// </summary>
    /// <param name="uniqueID">The name of the template.</param>
    /// <returns>False if name Template ID is invalid, true otherwise.</returns>
    public override bool SetTemplate(string uniqueID)
    {
      if (uniqueID != "HTML")
      {
        return false;
      }
      return true;
    }

    #endregion

    #region Private Methods


    /// <summary>
    /// Convert an RSS page to to the Lucene index format.
    /// </summary>
    /// <remarks>
    /// Destination directory must exist.
    /// Source file is an RSS file.
    /// Destination file is a Lucene compatible HTML file.
    /// </remarks>
    private void RssToHtml()
    {
      try
      {
        {
          TotalSizeInBytes = 6;
          BytesProcessed = 0;
          ReportProgress();
        }

        XslCompiledTransform stylesheet =
            new XslCompiledTransform();
        stylesheet.Load("RssToHtml.xsl");

        BytesProcessed += 1;
        ReportProgress();

        // We need a Memory stream to hold the HTML.  
        MemoryStream ms = new MemoryStream(4096);

        // Create an XmlTextWriter that outputs to our memory stream.
        XmlTextWriter writer = new XmlTextWriter(ms, null);

        // Load the memory stream into a streamreader.
        StreamReader sr = new StreamReader(ms);

        // transform it, without resolving external entities
        XmlReaderSettings readerSettings = new XmlReaderSettings();
        readerSettings.DtdProcessing = DtdProcessing.Parse;
        readerSettings.XmlResolver = null;
        XmlReader reader = XmlReader.Create(SourceFilePath, readerSettings);
        stylesheet.Transform(reader, writer);
        reader.Close();

        BytesProcessed += 1;
        ReportProgress();

        // Go back to the beginning of the memory stream.
        ms.Position = 0;

        // read the contents to a string.
        string text = sr.ReadToEnd();

        BytesProcessed += 1;
        ReportProgress();

        // Close everything
        writer.Close();
        sr.Close();
        ms.Close();

        BytesProcessed += 1;
        ReportProgress();

        // decode from processing instructions
        text = HttpUtility.HtmlDecode(text);

        BytesProcessed += 1;
        ReportProgress();

        // write out the HTML file
        Uri u = new Uri(SourceFilePath);
        String fileName = String.Format("{0}\\{1}_{2}.htm", DestinationFilePath, u.DnsSafeHost.Replace('.', '_'), Path.GetFileNameWithoutExtension(u.LocalPath));
        StreamWriter outputFile =
            new StreamWriter(fileName, false);

        outputFile.Write(text);
        outputFile.Close();

        BytesProcessed += 1;
        ReportProgress();
      }
      catch (Exception ex)
      {
        Trace.WriteLine(ex.Message);
        throw;
      }
    }




    public TranscodeRssToHtml()
    {
    }

    private void ReportProgress()
    {
      if (_log.IsInfoEnabled)
        _log.Info(BytesProcessed.ToString() + "/" + TotalSizeInBytes.ToString());
      ProgressPercentage = 100 * ((float)BytesProcessed / TotalSizeInBytes);
      ProgressUpdate();
    }
    #endregion

  }

}
