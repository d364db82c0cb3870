/*
 * Wraps the AgentDateWiseReport.rpt layout as a Crystal Reports ReportClass. The constructor does
 * nothing, so all behaviour comes from the three overridden properties, which return constants and
 * ignore assignments.
 */
namespace JalvoVia.Reports {
    using CrystalDecisions.CrystalReports.Engine;
    
    
    public class AgentDateWiseReport : ReportClass {
        
        public AgentDateWiseReport() {
        }
        
        public override string ResourceName {
            get {
                return "AgentDateWiseReport.rpt";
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
                // Same file name as ResourceName, with the JalvoVia.Reports prefix added in front.
                return "JalvoVia.Reports.AgentDateWiseReport.rpt";
            }
            set {
                // Do nothing
            }
        }
    }
}
