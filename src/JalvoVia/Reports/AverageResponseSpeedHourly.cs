/*
 * Crystal Reports class for AverageResponseSpeedHourly.rpt, kept separate from
 * AverageResponseSpeed. Its names and its NewGenerator flag are constants, and all of its setters
 * are empty.
 */
namespace JalvoVia.Reports {
    using CrystalDecisions.CrystalReports.Engine;
    
    
    public class AverageResponseSpeedHourly : ReportClass {
        
        public AverageResponseSpeedHourly() {
        }
        
        public override string ResourceName {
            get {
                return "AverageResponseSpeedHourly.rpt";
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
                // The qualified form of the ResourceName above. If the file name changes, it must
                // change in both places.
                return "JalvoVia.Reports.AverageResponseSpeedHourly.rpt";
            }
            set {
                // Do nothing
            }
        }
    }
}
