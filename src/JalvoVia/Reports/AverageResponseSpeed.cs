/*
 * Crystal Reports class for AverageResponseSpeed.rpt. Each overridden property returns a constant,
 * and assigning to one leaves it unchanged, because every setter is empty.
 */
namespace JalvoVia.Reports {
    using CrystalDecisions.CrystalReports.Engine;
    
    
    public class AverageResponseSpeed : ReportClass {
        
        public AverageResponseSpeed() {
        }
        
        public override string ResourceName {
            get {
                return "AverageResponseSpeed.rpt";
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
                // ResourceName with JalvoVia.Reports in front. The two strings must name the same
                // .rpt file.
                return "JalvoVia.Reports.AverageResponseSpeed.rpt";
            }
            set {
                // Do nothing
            }
        }
    }
}
