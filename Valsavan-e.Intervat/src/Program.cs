using System;
using System.Linq;
using Dordarel.Configuration;
using Dordarel.Intervat.XML;
using Dordarel.Intervat.XML2;
using Dordarel.OleDbData;

namespace Valsavan_e.Intervat
{
    /// <summary>
    /// Makes the VAT return or intralisting file of one filer from the database. The results are
    /// the XML file in the XML folder and the flags in the database; a failure ends with exit code 1.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            int aangeverID = 0, beginID = 0, endID = 0, gebruikersID = 0;
            if (args.Length < 4 || args.Length > 5 || (args[0] != "aangifte" && args[0] != "intralisting")
                || !int.TryParse(args[1], out aangeverID) || !int.TryParse(args[2], out beginID) || !int.TryParse(args[3], out endID)
                || (args.Length == 5 && !int.TryParse(args[4], out gebruikersID)))
            {
                Console.Error.WriteLine("Gebruik: Valsavan-e.Intervat.exe aangifte|intralisting <aangeverID> <beginID> <endID> [gebruikersID]");
                return 1;
            }

            Config.Instance.SetConfigMode(ConfigMode.Auto);
            try
            {
                if (args[0] == "aangifte")
                {
                    BtwAangifteDataController controller = new BtwAangifteDataController();
                    BTWaangifteDataSet.AangeverRow aangever = controller.GetAangever().FirstOrDefault(a => a.AangeverID == aangeverID);
                    new IntervatBtwAangifteBuilder(controller).Create(aangever, controller.GetBTWaangifte(aangeverID, beginID, endID, gebruikersID));
                    controller.Update();
                }
                else
                {
                    BtwIntralistingDataController controller = new BtwIntralistingDataController();
                    BTWintralistingDataSet.AangeverRow aangever = controller.GetAangever().FirstOrDefault(a => a.AangeverID == aangeverID);
                    new IntervatBTWintralistingBuilder(controller).Create(aangever, controller.GetBtwIntralisting(aangeverID, beginID, endID, gebruikersID));
                    controller.Update();
                }
            }
            catch (Exception e)
            {
                // The builders have logged their own errors; after a failure nothing is saved.
                Console.Error.WriteLine(e.Message);
                return 1;
            }
            return 0;
        }
    }
}
