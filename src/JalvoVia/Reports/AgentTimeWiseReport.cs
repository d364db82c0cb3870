/*
 * Crystal Reports wrapper for the AgentTimeWiseReport.rpt layout. The empty constructor leaves
 * everything to three overrides, which return fixed values and drop whatever is assigned to them.
 */
namespace JalvoVia.Reports {
    using CrystalDecisions.CrystalReports.Engine;
    
    
    public class AgentTimeWiseReport : ReportClass {
        
        public AgentTimeWiseReport() {
        }
        
        public override string ResourceName {
            get {
                return "AgentTimeWiseReport.rpt";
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
                // The namespace-qualified copy of ResourceName. Keep the file name identical in
                // both strings.
                return "JalvoVia.Reports.AgentTimeWiseReport.rpt";
            }
            set {
                // Do nothing
            }
        }
    }
}
