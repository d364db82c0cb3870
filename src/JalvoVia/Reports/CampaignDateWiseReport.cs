/*
 * Crystal Reports wrapper for CampaignDateWiseReport.rpt. The empty constructor sets nothing, and
 * every property override returns a fixed value and ignores assignment.
 */
namespace JalvoVia.Reports {
    using CrystalDecisions.CrystalReports.Engine;
    
    
    public class CampaignDateWiseReport : ReportClass {
        
        public CampaignDateWiseReport() {
        }
        
        public override string ResourceName {
            get {
                return "CampaignDateWiseReport.rpt";
            }
            set {
                // Do nothing
            }
        }
        
        public override bool NewGenerator {
            get {
                return true;
            }
            set {
                // Do nothing
            }
        }
        
        public override string FullResourceName {
            get {
                // The namespace-qualified form of ResourceName. The file name must match in both
                // strings.
                return "JalvoVia.Reports.CampaignDateWiseReport.rpt";
            }
            set {
                // Do nothing
            }
        }
    }
}
