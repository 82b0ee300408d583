/*
 * Plain settings holder with an integer report number, a separate string report number, and two
 * further strings. All of them are mutable and none is validated.
 */
namespace Brarovo.Data
{
	[global::Brarovo.Framework.Data.DataClassAttribute("ReportOfQualitySettings")]
    public class ReportOfQualitySettings
    {
	    #region Fields declaration

	    /// <summary>
	    /// Independent of certificateOfQualityReportNumberStr: setting one does not update the
	    /// other. For example, number 5 with text "7" is accepted.
	    /// </summary>
	    private int certificateOfQualityReportNumber;
	    private string certificateOfQualityReportNumberStr;
	    private string sez;
	    private string certificateOfQuality;

	    #endregion

	    /// <summary>
	    /// The string fields start null here, not empty.
	    /// </summary>
	    public ReportOfQualitySettings()
	    {}

	    public ReportOfQualitySettings(int certificateOfQualityReportNumber, string certificateOfQualityReportNumberStr, string sez, string certificateOfQuality)
	    {
		    this.certificateOfQualityReportNumber = certificateOfQualityReportNumber;
		    this.certificateOfQualityReportNumberStr = certificateOfQualityReportNumberStr;
		    this.sez = sez;
		    this.certificateOfQuality = certificateOfQuality;
	    }

	    #region Properties

	    public int CertificateOfQualityReportNumber
	    {
		    get { return this.certificateOfQualityReportNumber; }
		    set { this.certificateOfQualityReportNumber = value; }
	    }

	    public string CertificateOfQualityReportNumberStr
	    {
		    get { return this.certificateOfQualityReportNumberStr; }
		    set { this.certificateOfQualityReportNumberStr = value; }
	    }

	    public string Sez
	    {
		    get { return this.sez; }
		    set { this.sez = value; }
	    }

	    public string CertificateOfQuality
	    {
		    get { return this.certificateOfQuality; }
		    set { this.certificateOfQuality = value; }
	    }

	    #endregion

	}
}
