/*
 * Crystal Reports class bound to AgentStatusWise.rpt through constant resource names. NewGenerator
 * is fixed at true, and every property setter discards the value it is given.
 */
namespace JalvoVia.Reports {
    using CrystalDecisions.CrystalReports.Engine;
    
    
    public class AgentStatusWise : ReportClass {
        
        public AgentStatusWise() {
        }
        
        public override string ResourceName {
            get {
                return "AgentStatusWise.rpt";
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
                // ResourceName with the namespace prefixed. A rename of either part has to be made
                // in both strings.
                return "JalvoVia.Reports.AgentStatusWise.rpt";
            }
            set {
                // Do nothing
            }
        }
    }
}
