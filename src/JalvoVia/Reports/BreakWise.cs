/*
 * Wraps BreakWise.rpt as a Crystal Reports ReportClass. The overrides give fixed resource names
 * and NewGenerator true, and setting any of these properties has no effect.
 */
namespace JalvoVia.Reports {
    using CrystalDecisions.CrystalReports.Engine;
    
    
    public class BreakWise : ReportClass {
        
        public BreakWise() {
        }
        
        public override string ResourceName {
            get {
                return "BreakWise.rpt";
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
                // Namespace prefix plus ResourceName. These two strings must be edited together.
                return "JalvoVia.Reports.BreakWise.rpt";
            }
            set {
                // Do nothing
            }
        }
    }
}
