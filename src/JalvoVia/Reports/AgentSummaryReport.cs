/*
 * Crystal Reports class for AgentSummaryReport.rpt. Its short name, its full name and its
 * NewGenerator flag are constants, and assigning any of them has no effect.
 */
namespace JalvoVia.Reports {
    using CrystalDecisions.CrystalReports.Engine;
    
    
    public class AgentSummaryReport : ReportClass {
        
        public AgentSummaryReport() {
        }
        
        public override string ResourceName {
            get {
                return "AgentSummaryReport.rpt";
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
                // The JalvoVia.Reports prefix followed by the ResourceName value. Both strings
                // must change together.
                return "JalvoVia.Reports.AgentSummaryReport.rpt";
            }
            set {
                // Do nothing
            }
        }
    }
}
