/*
 * Crystal Reports class for the AgentBreakWise.rpt layout. Its overrides return fixed resource
 * names and a NewGenerator flag of true, and every setter throws away whatever is assigned.
 */
namespace JalvoVia.Reports {
    using CrystalDecisions.CrystalReports.Engine;
    
    
    public class AgentBreakWise : ReportClass {
        
        public AgentBreakWise() {
        }
        
        public override string ResourceName {
            get {
                return "AgentBreakWise.rpt";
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
                // Namespace plus ResourceName. If either one is renamed, both strings must change
                // together.
                return "JalvoVia.Reports.AgentBreakWise.rpt";
            }
            set {
                // Do nothing
            }
        }
    }
}
