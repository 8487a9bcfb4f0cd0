/*
 * Code-behind for the map window. It moves the map to the open Revit document's project location,
 * to a Nominatim address search result, or to a saved center and zoom, and it downloads
 * OpenStreetMap data for the visible area. GetLuv downloads the area's OSM XML, appends the chosen
 * topography density and export units, writes the result to six cache files in the temp folder and
 * then forces a Dynamo graph run. ExportAsOsm saves the raw download to a folder the user picks
 * instead. Both take the map's current bounding rectangle, so the extraction matches what is on
 * screen when the button is pressed. Errors from the web requests, XML parsing or file writes are
 * caught and shown in a message box.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;
using Dynamo;
using Dynamo.Extensions;
using Dynamo.Graph.Nodes;
using Dynamo.Models;
using Dynamo.ViewModels;
using Dynamo.Wpf;
using Dynamo.Wpf.Extensions;
using System.Globalization;
using System.Net;
using RevitServices.Persistence;
using Autodesk.Revit.DB;
using Microsoft.Maps.MapControl.WPF;

namespace DynaMapsViewExtension
{
    /// <summary>
    /// Logique d'interaction pour DynaMapsWindow.xaml
    /// </summary>
    public partial class DynaMapsWindow : Window
    {
        public Dynamo.Extensions.ReadyParams MyReadyParams;
        public Dynamo.ViewModels.DynamoViewModel MyViewModel;
        private CultureInfo userCulture = new CultureInfo("en-us");
        
        /// <summary>
        /// Keeps the ready parameters and the Dynamo view model; GetLuv later uses the view model's
        /// model to force a graph run after writing the cache files.
        /// </summary>
        public DynaMapsWindow(Dynamo.Extensions.ReadyParams p, Dynamo.ViewModels.DynamoViewModel vm)
        {
            MyReadyParams = p;
            MyViewModel = vm;
            InitializeComponent();
            // The logo is disabled so it takes no input while its storyboard plays, and the
            // Completed handler removes it from the grid once the animation ends.
            Logo.IsEnabled = false;
            SB.Completed += (s, e) => MainGrid.Children.Remove(Logo);

            
            // Joins the full name of every assembly loaded in the process with "_" and looks for
            // "RevitAPI". When it is found, the unit choice is locked to a single greyed-out
            // "Revit" entry, which GetLuv then writes as the export units.
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            List<string> assemblyNames = assemblies.Select(assembly => assembly.GetName().FullName).ToList();
            string fn = string.Join("_", assemblyNames);

            if (fn.ToString().Contains("RevitAPI"))
            {
                UnitBox.IsEnabled = false;
                UnitBox.Items.Add("Revit");
                UnitBox.SelectedItem = "Revit";
                UnitBox.Foreground = Brushes.Gray;
                UnitLabel.Foreground = Brushes.Gray;

            }
        }

        public void GetLuv(object sender, RoutedEventArgs e)
        {
            /*Warning: the Open Street Map API needs a request of a surface inferior to 0.25 degree square*/
            this.Cursor = Cursors.Wait;
            // The bbox is west,south,east,north in decimal degrees, formatted with the invariant
            // culture so a decimal comma such as 2,35 cannot mix with the comma separators; for
            // example "2.29,48.85,2.30,48.86".
            var currUrl = MAPLuv.BoundingRectangle.West.ToString("G", CultureInfo.InvariantCulture) + "," + MAPLuv.BoundingRectangle.South.ToString("G", CultureInfo.InvariantCulture) + "," + MAPLuv.BoundingRectangle.East.ToString("G", CultureInfo.InvariantCulture) + "," + MAPLuv.BoundingRectangle.North.ToString("G", CultureInfo.InvariantCulture);
            try
            {
                
                // The request runs synchronously on the UI thread, so the window shows the wait
                // cursor and does not respond until the download and parsing finish.
                WebResponse webResponse = WebRequest.Create("https://api.openstreetmap.org/api/0.6/map?bbox=" + currUrl).GetResponse();
                
                MemoryStream memoryStream = new MemoryStream();
                Stream responseStream = webResponse.GetResponseStream();
                StreamReader oReader = new StreamReader( responseStream );
                string Response = oReader.ReadToEnd(  );
                webResponse.Close();

                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml(Response);
                
                // Both settings are appended as extra children of the root element, after the
                // downloaded data. Density uses the invariant culture like the bbox, so it always
                // has a dot decimal.
                XmlNode CDensity = xmldoc.CreateElement("TopoDensity");
                CDensity.InnerText = Density.Value.ToString("G", CultureInfo.InvariantCulture);
                xmldoc.DocumentElement.AppendChild(CDensity);
                XmlNode CUnit = xmldoc.CreateElement("ExportUnits");
                // A ComboBoxItem's ToString gives "System.Windows.Controls.ComboBoxItem: meters",
                // and the part after the last ": " leaves "meters".
                CUnit.InnerText = UnitBox.SelectedItem.ToString().Split(new[] { ": " }, StringSplitOptions.None).Last();
                xmldoc.DocumentElement.AppendChild(CUnit);

                string tempDir = System.IO.Path.GetTempPath();
                
                // The same document goes into six files with fixed names in the temp folder, and
                // each file is overwritten on every call.
                System.IO.File.WriteAllText(tempDir + "\\DynaMapsCacheTrs.osm", xmldoc.OuterXml, Encoding.UTF8);
                System.IO.File.WriteAllText(tempDir + "\\DynaMapsCacheSrf.osm", xmldoc.OuterXml, Encoding.UTF8);
                System.IO.File.WriteAllText(tempDir + "\\DynaMapsCacheFtpr.osm", xmldoc.OuterXml, Encoding.UTF8);
                System.IO.File.WriteAllText(tempDir + "\\DynaMapsCachePts.osm", xmldoc.OuterXml, Encoding.UTF8);
                System.IO.File.WriteAllText(tempDir + "\\DynaMapsCacheMsh.osm", xmldoc.OuterXml, Encoding.UTF8);
                System.IO.File.WriteAllText(tempDir + "\\DynaMapsCacheRds.osm", xmldoc.OuterXml, Encoding.UTF8);
                // ForceRun comes after all six writes, so the run starts only once every cache
                // file holds the new extraction.
                MyViewModel.Model.ForceRun();
                
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            

            // Restored after the try/catch, so the cursor also returns to normal when the request,
            // parsing or writing fails.
            this.Cursor = Cursors.Arrow;
            DynamoModel.RunCancelCommand Interruption = new DynamoModel.RunCancelCommand(false,false);
        }



        public void TakeMeToProjectCoordinates(object sender, RoutedEventArgs e)
        {
            Document doc = RevitServices.Persistence.DocumentManager.Instance.CurrentDBDocument;
            // Outside Revit, or with no document open, there is no project location to show.
            if (doc == null) return;
            SiteLocation ProjectLocation = doc.SiteLocation;
            
            var ProjLocation = new Microsoft.Maps.MapControl.WPF.Location();
            // SiteLocation gives latitude and longitude in radians. Multiplying by 180/π ≈ 57.2958
            // gives the degrees the map expects; for example, 0.8527 rad becomes about 48.86°.
            ProjLocation.Latitude = ProjectLocation.Latitude * 57.29577951278278;
            ProjLocation.Longitude = ProjectLocation.Longitude * 57.29577951278278;
            //center the map on the project coordinates 
            MAPLuv.SetView(ProjLocation, 18);
            //create a pushpin to symbolize the project location
            ControlTemplate PinTemp = (ControlTemplate)FindResource("DynaMapsPin");
            // Earlier pins are not cleared here, so repeated clicks stack pins at the same spot
            // until an address search clears the map.
            var ProjpinLocation = new Pushpin();
            ProjpinLocation.Template = PinTemp;
            ProjpinLocation.Location = ProjLocation;
            MAPLuv.Children.Add(ProjpinLocation);
            
        }
        
        // The view kept by saveLocation; goToSavedLocation leaves the map as it is while nothing is saved.
        private Microsoft.Maps.MapControl.WPF.Location savedCenter;
        private double savedZoomLevel;

        public void saveLocation(object sender, RoutedEventArgs e)
        {
            savedCenter = MAPLuv.Center;
            savedZoomLevel = MAPLuv.ZoomLevel;
        }

        public void goToSavedLocation(object sender, RoutedEventArgs e)
        {
            if (savedCenter != null)
                MAPLuv.SetView(savedCenter, savedZoomLevel);
        }

        public void TakeMeToAdress(object sender, RoutedEventArgs e)
        {
            try
            {
                // Removes every pin, including the project pin, before the lookup, so only this
                // search's pins remain; the map is cleared even if the request then fails.
                MAPLuv.Children.Clear();
                /*Get the string of the address */
                string InputAdress = Adress.Text;
                // URL-encoded for the query string: spaces become "+", e.g. "1 Main Street" becomes
                // "1+Main+Street", and characters such as "&", "#" or "é" are escaped.
                string InputAdressPlus = WebUtility.UrlEncode(InputAdress);

                /* Execute the web request to get the information */
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create("https://nominatim.openstreetmap.org/search?q=" + InputAdressPlus + "&format=xml&polygon=1&addressdetails=1");//The service needs the user agent to be defined
                request.UserAgent = "DynaMaps";
                // Nominatim's answer is XML because of format=xml in the query, with one place
                // element per match.
                WebResponse webResponse = request.GetResponse();

                MemoryStream memoryStream = new MemoryStream();
                Stream responseStream = webResponse.GetResponseStream();
                StreamReader oReader = new StreamReader(responseStream);
                string Response = oReader.ReadToEnd();
                webResponse.Close();

                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml(Response);

                /* Assess if the Addess is found */
                /* If the address is not found, the Xml document would not have any child [place] but an errorCode child. */
                foreach (XmlNode node in xmldoc.DocumentElement.ChildNodes)
                {
                    // Every place result re-centers the map at zoom 18 and adds a pin. With
                    // several matches all of them are pinned, but the view ends on the last one.
                    if (node.Name == "place")
                    {
                        
                        var AdressLocation = new Microsoft.Maps.MapControl.WPF.Location();
                        // Coordinates arrive as dot-decimal text, hence the invariant culture; a
                        // missing lat or lon attribute throws and ends in the catch below.
                        AdressLocation.Latitude = double.Parse(node.Attributes["lat"].Value, CultureInfo.InvariantCulture);
                        AdressLocation.Longitude = double.Parse(node.Attributes["lon"].Value, CultureInfo.InvariantCulture);

                        MAPLuv.SetView(AdressLocation, 18);
                        ControlTemplate PinTemp = (ControlTemplate)FindResource("DynaMapsPin");
                        var AdresspinLocation = new Pushpin();
                        AdresspinLocation.Template = PinTemp;
                        AdresspinLocation.Location = AdressLocation;
                        MAPLuv.Children.Add(AdresspinLocation);
                    }

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }

        public void ExportAsOsm(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            // Cancelling the folder dialog returns before the cursor changes or any request is
            // made.
            System.Windows.Forms.DialogResult result = folderBrowserDialog1.ShowDialog();
            if (result != System.Windows.Forms.DialogResult.OK)
                return;
            var saveLoc = folderBrowserDialog1.SelectedPath;
            this.Cursor = Cursors.Wait;
            var currUrl = MAPLuv.BoundingRectangle.West.ToString("G", CultureInfo.InvariantCulture) + "," + MAPLuv.BoundingRectangle.South.ToString("G", CultureInfo.InvariantCulture) + "," + MAPLuv.BoundingRectangle.East.ToString("G", CultureInfo.InvariantCulture) + "," + MAPLuv.BoundingRectangle.North.ToString("G", CultureInfo.InvariantCulture);
            try
            {

                // Same endpoint and bbox format as GetLuv, but the response is saved unmodified:
                // no density or unit elements are added and no graph run follows.
                WebResponse webResponse = WebRequest.Create("https://api.openstreetmap.org/api/0.6/map?bbox=" + currUrl).GetResponse();

                MemoryStream memoryStream = new MemoryStream();
                Stream responseStream = webResponse.GetResponseStream();
                StreamReader oReader = new StreamReader(responseStream);
                string Response = oReader.ReadToEnd();
                webResponse.Close();
                 
                string tempDir = System.IO.Path.GetTempPath();

                // The file name is fixed, so a second export to the same folder overwrites the
                // first.
                System.IO.File.WriteAllText(saveLoc + "\\DynaMapsExtraction.osm", Response, Encoding.UTF8);

               
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }


            this.Cursor = Cursors.Arrow;
        }


        public void SwitchViewMode(object sender, RoutedEventArgs e)
        {
            // Compares the mode's type name: from road view it switches to aerial with labels (the
            // true argument), and from any other mode back to road. The button image then shows
            // the mode the next click switches to.
            if(MAPLuv.Mode.ToString() == "Microsoft.Maps.MapControl.WPF.RoadMode")
                { 
                MAPLuv.Mode = new AerialMode(true);
                planMode.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/DynaMapsViewExtension;component/src/DynaMapsViewExtension/Resources/mapLogo.png"));
            }
            else
            {
                MAPLuv.Mode = new RoadMode();
                planMode.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/DynaMapsViewExtension;component/src/DynaMapsViewExtension/Resources/SatelliteLogo.png")); 
            
            }

        }

        
    }
}
