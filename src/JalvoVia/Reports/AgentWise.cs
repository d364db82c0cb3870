/*
 * Crystal Reports class for AgentWise.rpt. The resource names and NewGenerator are constants, and
 * their setters ignore assignments, so the values can never change at run time.
 */
namespace JalvoVia.Reports {
    using CrystalDecisions.CrystalReports.Engine;
    
    
    public class AgentWise : ReportClass {
        
        public AgentWise() {
        }
        
        public override string ResourceName {
            get {
                return "AgentWise.rpt";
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
                // Built from the namespace plus ResourceName. Renaming the file or the namespace
                // means editing both strings.
                return "JalvoVia.Reports.AgentWise.rpt";
            }
            set {
                // Do nothing
            }
        }
    }
}
