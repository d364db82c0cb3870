/*
 * Crystal Reports class for AgentCDRSummary.rpt. Each override returns a constant, and its setter
 * ignores the assigned value, so reading the property after a set still gives the constant.
 */
namespace JalvoVia.Reports {
    using CrystalDecisions.CrystalReports.Engine;
    
    
    public class AgentCDRSummary : ReportClass {
        
        public AgentCDRSummary() {
        }
        
        public override string ResourceName {
            get {
                return "AgentCDRSummary.rpt";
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
                // Namespace-qualified form of the name returned by ResourceName. Keep the two
                // strings in step.
                return "JalvoVia.Reports.AgentCDRSummary.rpt";
            }
            set {
                // Do nothing
            }
        }
    }
}
