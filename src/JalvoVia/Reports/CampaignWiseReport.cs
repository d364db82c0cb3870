/*
 * Crystal Reports class for CampaignWiseReport.rpt. Its resource names and its NewGenerator flag
 * are constants, and each setter discards the value it is given.
 */
namespace JalvoVia.Reports {
    using CrystalDecisions.CrystalReports.Engine;
    
    
    public class CampaignWiseReport : ReportClass {
        
        public CampaignWiseReport() {
        }
        
        public override string ResourceName {
            get {
                return "CampaignWiseReport.rpt";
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
                // JalvoVia.Reports plus the ResourceName value. Update both strings together on
                // any rename.
                return "JalvoVia.Reports.CampaignWiseReport.rpt";
            }
            set {
                // Do nothing
            }
        }
    }
}
