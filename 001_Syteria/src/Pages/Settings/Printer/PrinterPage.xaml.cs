/*
 * Settings page for printing. On navigation it fills the printer list from the local print queues,
 * copies the stored printer name and paper type into the PrinterVM data context, and loads the
 * stored page count through a Staffer, checking the matching radio button. The radio buttons and
 * the custom text box all write the shared pageCount field, which Save sends to the settings
 * service before reloading. Picking a printer or paper type saves the choice at once and reloads
 * the list and view model.
 */
using Syteria.Biz.Dto.Remote;
using Syteria.Biz.Service;
using Syteria.Cores;
using Syteria.Framework.Factory;
using Syteria.Pages.Common;
using Syteria.Skin.Windows;
using Syteria.Skin.Windows.Controls;
using Syteria.Skin.Windows.Navigation;
using NavigationEventArgs = Syteria.Skin.Windows.Navigation.NavigationEventArgs;
using NavigatingCancelEventArgs = Syteria.Skin.Windows.Navigation.NavigatingCancelEventArgs;
using FragmentNavigationEventArgs = Syteria.Skin.Windows.Navigation.FragmentNavigationEventArgs;
using Syteria.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using Syteria.Framework.Stamp;

namespace Syteria.Pages.Settings.Printer
{
	/// <summary>
	/// PrinterPage.xaml 的交互逻辑
	/// </summary>
	public partial class PrinterPage : UserControl, IPage
	{
		/// <summary>
		/// Key and value are both the queue name, so the combo box shows names and the selection
		/// handler saves the Value.
		/// </summary>
		private Dictionary<String, String> localPrinterDictionary = new Dictionary<string, string>();
		/// <summary>
		/// Display key mapped to paper width in millimetres; the selection handler saves the width,
		/// e.g. 80.
		/// </summary>
		private Dictionary<String, Int32> localPrinterTypeDictionary = new Dictionary<string, int>();
		/// <summary>
		/// Page count Save sends. The radio handlers set it, and the custom text sets it while
		/// Custom is checked; empty or non-numeric text gives 0.
		/// </summary>
		private long pageCount;
		public PrinterPage()
		{
			InitializeComponent();
			localPrinterTypeDictionary.Add("Paper80mm",80);
			localPrinterTypeDictionary.Add("Paper76mm",76);
			localPrinterTypeDictionary.Add("Paper58mm",58);
			CboPrinterType.ItemsSource = localPrinterTypeDictionary;
		}

		public void OnFragmentNavigation(FragmentNavigationEventArgs e)
		{
			
		}

		public void OnNavigatedFrom(NavigationEventArgs e)
		{
			
		}

		public void OnNavigatedTo(NavigationEventArgs e)
		{
			RefreshPrinter();
			Refresh();
		}

		public void OnNavigatingFrom(NavigatingCancelEventArgs e)
		{
			
		}
		public void Refresh()
		{
			 // Reset first; the text is only overwritten when the stored count is not 1, 2 or 3.
			 TxtbPageCount.Text = "0";
			Staffer stafferPrinterPage = new Staffer(this);
			stafferPrinterPage.DoExecute+=(o,d) =>
			{ 
				ICommonService commonService = ServiceFactory.GetSerivce<ICommonService>();
				DataDto<long> dataDto = commonService.GetCurrentPrintPageCount();
				// This local shadows the field; the field is updated by the Checked handlers once
				// a radio button is checked.
				long pageCount = dataDto.DataValue;
				// Radio and text changes are marshalled onto the UI thread through
				// Dispatcher.Invoke.
				this.Dispatcher.Invoke(()=>{
					  if(pageCount==1)
					  {
						  RBOne.IsChecked = true;
					   }
					  else if(pageCount==2)
					  {
						  RBTwo.IsChecked = true;
					   }
					  else if(pageCount == 3)
					  {
						  RBThree.IsChecked=true;
					  }
					  else
					  {
						  // For a stored 5, Custom is checked and the text becomes "5"; the
						  // text-changed handler then sets pageCount to 5.
						  RBCustom.IsChecked = true;
						  TxtbPageCount.Text = Convert.ToString(pageCount);
					   }
				});
				// Hands the service result back to the Staffer.
				d.FromBaseDto(dataDto);

			};
			stafferPrinterPage.Start();
		}

        private void BtnSave_Click(object sender, RoutedEventArgs e)
		{
			Staffer stafferPrinterPage = new Staffer(this);
			stafferPrinterPage.OnSuccess += (o, r) =>
			{
				// Reloads so the radio buttons show what was actually stored.
				Refresh();
			};
			stafferPrinterPage.DoExecute+=(o,d) =>
			{ ISettingsServicie settingsServicie = ServiceFactory.GetSerivce<ISettingsServicie>();
				// Sends whatever value the last radio or text change left in the field.
				BaseDto baseDto = settingsServicie.SavePrintPageCount(pageCount);
				if (baseDto.Flag)
				{
					this.Dispatcher.Invoke(()=>{
						 SyteriaAlertHost.Show(new HintBox("保存成功"));
					});
				}
				d.FromBaseDto(baseDto);
			};
			stafferPrinterPage.Start();
			 
			
		}

	    private void RBOne_OnChecked(object sender, RoutedEventArgs e)
	    {
	        pageCount = 1;
	    }

	    private void RBTwo_OnChecked(object sender, RoutedEventArgs e)
	    {
			pageCount = 2;
	    }

	    private void RBThree_OnChecked(object sender, RoutedEventArgs e)
	    {
			pageCount = 3;
	    }
		private void RBCustom_OnChecked(object sender, RoutedEventArgs e)
		{
			String countStr = TxtbPageCount.Text;
			if (String.IsNullOrWhiteSpace(countStr))
				pageCount = 0;
			else
			{
				int count;
				// Text such as "abc" fails TryParse and gives 0.
				pageCount = Int32.TryParse(countStr, out count) ? count : 0;
			}
		}

	    private void TxtbPageCount_OnTextChanged(object sender, TextChangedEventArgs e)
	    {
		    // IsChecked is a nullable bool; typing changes the count only in custom mode.
		    if (RBCustom.IsChecked != null && RBCustom.IsChecked.Value)
		    {
				String countStr = TxtbPageCount.Text;
				if (String.IsNullOrWhiteSpace(countStr))
					pageCount = 0;
				else
				{
					int count;
					pageCount = Int32.TryParse(countStr, out count) ? count : 0;
				}
		    }
	    }

	    private void CboPrinterType_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
	    {
		   if(e.AddedItems!=null && e.AddedItems.Count>0)
		   {
			   // Items come from the bound dictionary, so each is a KeyValuePair.
			   var pair = (KeyValuePair<String,Int32>)e.AddedItems[0];
			   ISettingsServicie settingsServicie = ServiceFactory.GetSerivce<ISettingsServicie>();
			   settingsServicie.SavePrinterType(pair.Value);
			   RefreshPrinter();
		   }
	    }

        private void UserControl_Load(object sender, RoutedEventArgs e)
        {
             
        }

	     public void RefreshPrinter()
	    {
			// The dictionary is cleared before refilling, since Dictionary.Add throws on a
			// duplicate key on repeated navigation.
			List<String> printName = PrintQueueHelper.GetPrintQueueName().ToList();
            localPrinterDictionary.Clear();
		    foreach (var s in printName)
		    {
		        localPrinterDictionary.Add(s,s);
		    }
			 
			CboPrinter.ItemsSource = localPrinterDictionary;
			// Needed because the same dictionary instance is reassigned, so the binding sees no
			// new source.
			CboPrinter.Items.Refresh();
		    ICommonService commonService = ServiceFactory.GetSerivce<ICommonService>();
		    PrinterInfoDto printerInfoDto = commonService.GetLocalPrinter();
		    // Requires DataContext to be a PrinterVM; otherwise printerVM is null and the next
		    // line throws.
		    PrinterVM printerVM = this.DataContext as PrinterVM;
		    printerVM.PrinterName = printerInfoDto.PrinterName;
		    printerVM.PrinterType = printerInfoDto.PrinterType;
	    }
	    private void CboPrinter_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
	    {
		    if (e.AddedItems != null && e.AddedItems.Count > 0)
		    {
			    var pair = (KeyValuePair<String, String>) e.AddedItems[0];
				 
				ISettingsServicie settingsServicie = ServiceFactory.GetSerivce<ISettingsServicie>();
				// Saves first, so RefreshPrinter reads the new name back from the service.
				settingsServicie.SavePrinterName(pair.Value);
			    RefreshPrinter();
		    }
	    }
    }
}
