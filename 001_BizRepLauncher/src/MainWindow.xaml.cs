/*
 * Fills the settings form from a nine-line text file next to the executable, lets the user pick
 * two folders with a folder dialog, and on the button click writes the same nine lines back in the
 * same order. It then starts a helper executable from the same folder and closes the window. When
 * the settings file is loaded, the saved license key is checked at once against a web endpoint,
 * and the key box is coloured by the result.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Ookii.Dialogs.Wpf;
using System.Diagnostics;
using System.Windows.Media;
using Xceed.Wpf.Toolkit;
using MessageBox = System.Windows.MessageBox;

namespace BizRepLauncher
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Resolved from the application's base directory, not the current working directory, so
        /// the file is found however the program is started.
        /// </summary>
        private String SettingsFile => Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Settings.txt");

        /// <summary>
        /// These strings are both the combo box items and the value saved as the ninth settings
        /// line.
        /// </summary>
        private const string Google = "Google";
        private const string Yelp = "Yelp";

        public MainWindow()
        {
           
            // Applies to the first two up-down controls, which step by 0.1 from 0 to 5; the other
            // two step by whole numbers from 0 to 1000.
            const int limit = 5;
            InitializeComponent();

            myUpDownControl0.Minimum = 0;
            myUpDownControl0.Maximum = limit;
            myUpDownControl0.Increment = 0.1M;

            myUpDownControl1.Minimum = 0;
            myUpDownControl1.Maximum = limit;
            myUpDownControl1.Increment = 0.1M;

            myUpDownControl2.Minimum = 0;
            myUpDownControl2.Maximum = 1000;
            myUpDownControl2.Increment = 1;
            
            myUpDownControl3.Minimum = 0;
            myUpDownControl3.Maximum = 1000;
            myUpDownControl3.Increment = 1;

            // Items are added before SelectedValue is set, so the selection can match an existing
            // item.
            sourceComboBox.Items.Add(Google);
            sourceComboBox.Items.Add(Yelp);
            sourceComboBox.SelectedValue = Google;

            if (File.Exists(SettingsFile))
            {
                // Zero-based line index: only a line's position decides which control it fills, so
                // this order must match the write order in button_Click. Lines past index 8 are
                // ignored, and a short file leaves later controls unchanged.
                var counter = 0;
                String line;
                // Read settings to UI
                using (var file = new StreamReader(SettingsFile))
                {
                    while ((line = file.ReadLine()) != null)
                    {
                        var trimLine = line.Trim();
                        switch (counter)
                        {
                            case 0:
                                textBox0.Text = trimLine;
                                break;
                            case 1:
                                textBox1.Text = trimLine;
                                break;
                            case 2:
                                myUpDownControl0.Text = trimLine;
                                break;
                            case 3:
                                myUpDownControl1.Text = trimLine;
                                break;
                            case 4:
                                myUpDownControl2.Text = trimLine;
                                break;
                            case 5:
                                myUpDownControl3.Text = trimLine;
                                break;
                            case 6:
                                textBox2.Text = trimLine;
                                break;
                            case 7:
                                textBox3.Text = trimLine;
                                // The license check runs here inside the constructor, so the
                                // synchronous web call delays the window until it answers or
                                // fails.
                                CheckLicenseKey(trimLine);

                                break;
                            case 8:
                                // An empty ninth line falls back to Google; any other text is
                                // passed as the selected value unchanged.
                                sourceComboBox.SelectedValue = String.IsNullOrEmpty(trimLine) ? Google : trimLine;
                                break;
                        }
                        counter++;
                    }
                }

            }
            else
            {

                //Create with defaults
                textBox0.Text = AppDomain.CurrentDomain.BaseDirectory;
                // Without a settings file, both folder boxes start at the application directory.
                textBox1.Text = AppDomain.CurrentDomain.BaseDirectory;
                sourceComboBox.SelectedValue = Google;
            }

        }



        private void TextBox0_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SelectFolderDialog(textBox0,"Please select Driver Folder Location");
        }

        private void TextBox1_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SelectFolderDialog(textBox1, "Please select Output Folder Location");
        }

        /// <summary>
        /// Opens the dialog at the box's current text. The box is updated only when the user
        /// confirms, so cancelling keeps the old path.
        /// </summary>
        private void SelectFolderDialog(System.Windows.Controls.TextBox txtbx, String msg)
        {
            var dir = txtbx.Text;
            var dlg = new VistaFolderBrowserDialog
            {
                UseDescriptionForTitle = true,
                Description = msg
            };
            if (dir != null)
            {
                dlg.SelectedPath = dir;
            }

            var result = dlg.ShowDialog();

            // ShowDialog returns a nullable bool; only an explicit true counts as confirmation.
            if (result.HasValue && result.Value)
            {
                txtbx.Text = dlg.SelectedPath;
            }
           
        }

      
        private void button_Click(object sender, RoutedEventArgs e)
        {

            // Each field must hold non-whitespace text before anything is saved or launched. The
            // combo box is not checked.
            if ((textBox0.Text.Trim() == string.Empty)
                || (textBox1.Text.Trim() == string.Empty) 
                || (textBox2.Text.Trim() == string.Empty)
                || (myUpDownControl0.Text.Trim() == string.Empty)
                || (myUpDownControl1.Text.Trim() == string.Empty)
                || (myUpDownControl2.Text.Trim() == string.Empty)
                || (myUpDownControl3.Text.Trim() == string.Empty)
                || (textBox3.Text.Trim() == string.Empty))
            {
                 MessageBox.Show($"There are some missing values - please review the settings and try again.", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);

            }
            else
            {
                // The false argument overwrites the file rather than appending to it.
                using (StreamWriter writer = new StreamWriter(SettingsFile, false))
                {
                   // Save setting to txt


                    writer.WriteLine(textBox0.Text);
                    // Writes the same nine lines in the order the constructor reads them back: two
                    // folders, four up-down values, textBox2, the key, then the source.
                    writer.WriteLine(textBox1.Text);
                    writer.WriteLine(myUpDownControl0.Text);
                    writer.WriteLine(myUpDownControl1.Text);
                    writer.WriteLine(myUpDownControl2.Text);
                    writer.WriteLine(myUpDownControl3.Text);
                    writer.WriteLine(textBox2.Text);
                    writer.WriteLine(textBox3.Text);
                    writer.WriteLine(sourceComboBox.SelectedValue);
                }

                // Run process
                Process.Start(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "FindBusinessesByRate.exe"));
                
                // Closes right after starting the process, without waiting for it to finish.
                Close();


            }



        }

        /// <summary>
        /// An empty or null key skips the network call, leaving the box's look unchanged.
        /// </summary>
        private void CheckLicenseKey(String lk)
        {
            if (String.IsNullOrEmpty(lk))
            {
                return;
            }

            var ascUrl = "http://licensing.example/members/finder-api.php?key=" + lk;

            // Empty form body: the key travels only in the query string.
            var loginData = new NameValueCollection();

            try
            {
                using (var wb = new WebClient())
                {
                    var response = wb.UploadValues(ascUrl, "POST", loginData);
                    string responseInString = Encoding.UTF8.GetString(response);
                    var bc = new BrushConverter(); 
                    // Only the exact reply "1" counts as valid. It locks the box and turns it
                    // green; any other reply turns it light red and leaves it editable.
                    if (responseInString == "1")
                    {
                        textBox3.IsEnabled = false;
                        textBox3.Background = (Brush)bc.ConvertFrom("#C1F0C1");
                    }
                    else
                    {
                        textBox3.Background = (Brush)bc.ConvertFrom("#FFE5E5");
                    }
                }

            }
            catch
            {
                // don't give any responses to user
            }
               
           
        }
    }
}
