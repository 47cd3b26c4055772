/*
 * Lays out a business card as a print zone for the caller to print. Company name, phone number and
 * address each get a label row followed by a value row. A horizontal line comes next, then the QR
 * code image when it decodes.
 */
using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Utils;
using Syteria.Skin.Windows.Controls;
using System.Drawing;

namespace Syteria.Infrastructure
{
    public class PrinterHelper
    {
        public static Syteria.Framework.Stamp.PaintZone GetBizCardPaintZone(Syteria.Framework.Stamp.Printer printer,EnterpriseCardDto enterpriseCardDto)
        {
            Framework.Stamp.Boundary boundary = new Framework.Stamp.Boundary(0, 0, 0, 0);

            Syteria.Framework.Stamp.PaintZone zone = new Syteria.Framework.Stamp.PaintZone();

            zone.Top = 20;
            // The card starts to the right of the printer's paper width, so a width of 300 gives a
            // Left of 330.
            zone.Left = 30 + printer.PaperActualWidth;
            zone.PaperActualWidth = 280;
            int i = 10;

            zone.NewRow();
            zone.PrintText("公司名称：", "*", boundary, i);
            zone.NewRow();
            zone.PrintText(enterpriseCardDto.CompanyName, "*", boundary, i, Framework.Stamp.Align.Left);
            zone.NewRow();
            zone.PrintText("联系电话：", "*", boundary, i);
            zone.NewRow();
            zone.PrintText(enterpriseCardDto.PhoneNumber, "2*", boundary, i, Framework.Stamp.Align.Left);
            zone.NewRow();
            zone.PrintText("联系地址：", "2*", boundary, i);
            zone.NewRow();
            zone.PrintText(enterpriseCardDto.Address, "2*", boundary, i, Framework.Stamp.Align.Left);
            zone.NewRow();
            zone.PrintHorizontalLineWidthPen();
            zone.NewRow();
            // The QR code is decoded from base64 at 120 by 120. A null result leaves out the image
            // row.
            Bitmap clientImage = ImageBase64Utils.Base64ToImage(enterpriseCardDto.QrCode,120,120);
            if (clientImage != null)
                zone.PrintImage(clientImage);
            return zone;
        }
    }
}
