/*
 * Wraps ExtentionWise.rpt as a Crystal Reports ReportClass. Its names and its NewGenerator flag
 * are constants, and every setter discards its value.
 */
namespace JalvoVia.Reports {
    using CrystalDecisions.CrystalReports.Engine;
    
    
    public class ExtentionWise : ReportClass {
        
        public ExtentionWise() {
        }
        
        public override string ResourceName {
            get {
                return "ExtentionWise.rpt";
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
                // Namespace plus ResourceName. A rename has to be carried into both strings.
                return "JalvoVia.Reports.ExtentionWise.rpt";
            }
            set {
                // Do nothing
            }
        }
    }
}
