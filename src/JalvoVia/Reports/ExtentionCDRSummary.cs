/*
 * Crystal Reports class for ExtentionCDRSummary.rpt. Each override returns a fixed value, and
 * assigning a new value leaves the property unchanged.
 */
namespace JalvoVia.Reports {
    using CrystalDecisions.CrystalReports.Engine;
    
    
    public class ExtentionCDRSummary : ReportClass {
        
        public ExtentionCDRSummary() {
        }
        
        public override string ResourceName {
            get {
                return "ExtentionCDRSummary.rpt";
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
                // Keeps the Extention spelling from ResourceName, with the namespace prefixed.
                // Both strings must match.
                return "JalvoVia.Reports.ExtentionCDRSummary.rpt";
            }
            set {
                // Do nothing
            }
        }
    }
}
