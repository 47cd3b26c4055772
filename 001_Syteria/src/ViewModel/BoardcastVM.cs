/*
 * 广播：列表中的一条广播，发布、查看与修改广播。
 */
using Syteria.Skin.Presentation;
using System.Collections.ObjectModel;

namespace Syteria.ViewModel
{
    /// <summary>
    /// 广播列表的一条
    /// </summary>
    public class BoardcastVM : NotifyPropertyChanged
    {
        /// <summary>
        /// A listing row made only of auto-properties, so a change made after display raises no
        /// notification from this class.
        /// </summary>
        public long Id { get; set; }

        public string Title { get; set; }

        public string Content { get; set; }

        public string Location { get; set; }

        public string Phone { get; set; }

        /// <summary>
        /// Volume is a double, and FarmTypeId is a long with its display text in FarmTypeName. The
        /// two are set separately.
        /// </summary>
        public double Volume { get; set; }

        public long FarmTypeId { get; set; }

        public string FarmTypeName { get; set; }

        /// <summary>
        /// Image and ImageUrl are two independent strings. This class does not build one from the
        /// other.
        /// </summary>
        public string Image { get; set; }

        public string ImageUrl { get; set; }

        public string AddTime { get; set; }
    }

    /// <summary>
    /// 发布广播
    /// </summary>
    public class BoardcastDetailVM : RequiredFieldsVM
    {
        /// <summary>
        /// Three required names, Title, Phone and Content, paired by index with 标题, 电话 and 内容. The
        /// name strings match the literals passed to OnPropertyChanged below, so keep them in step
        /// when renaming.
        /// </summary>
        public BoardcastDetailVM() : base(new[] { "Title", "Phone", "Content" }, new[] { "标题", "电话", "内容" }) { }

        private string title;
        public string Title
        {
            get { return title; }
            set { title = value; OnPropertyChanged("Title"); }
        }

        private string content;
        public string Content
        {
            get { return content; }
            set { content = value; OnPropertyChanged("Content"); }
        }

        private string location;
        public string Location
        {
            get { return location; }
            set { location = value; OnPropertyChanged("Location"); }
        }

        private string phone;
        public string Phone
        {
            get { return phone; }
            set { phone = value; OnPropertyChanged("Phone"); }
        }

        /// <summary>
        /// Volume is a double with no range check here, so 0 and negative values are accepted.
        /// </summary>
        private double volume;
        public double Volume
        {
            get { return volume; }
            set { volume = value; OnPropertyChanged("Volume"); }
        }

        /// <summary>
        /// FarmTypeId is a long, so it reads 0 when nothing is chosen. The choices come from
        /// FarmTypeVMList.
        /// </summary>
        private long farmTypeId;
        public long FarmTypeId
        {
            get { return farmTypeId; }
            set { farmTypeId = value; OnPropertyChanged("FarmTypeId"); }
        }

        /// <summary>
        /// ImageSrcFile is the only image field on this class. It has no Image or ImageUrl, unlike
        /// the list row and the lookup class.
        /// </summary>
        private string imageSrcFile;
        public string ImageSrcFile
        {
            get { return imageSrcFile; }
            set { imageSrcFile = value; OnPropertyChanged("ImageSrcFile"); }
        }

        /// <summary>
        /// Get-only list of farm types for the picker, created once with the object.
        /// </summary>
        public ObservableCollection<FarmTypeVM> FarmTypeVMList { get; } = new ObservableCollection<FarmTypeVM>();
    }

    /// <summary>
    /// 查看广播
    /// </summary>
    public class BroadcastLookupVM : NotifyPropertyChanged
    {
        /// <summary>
        /// A read-only display holder. It derives from NotifyPropertyChanged with notifying
        /// setters, lists no required fields, and has no FarmTypeVMList.
        /// </summary>
        private string title;
        public string Title
        {
            get { return title; }
            set { title = value; OnPropertyChanged("Title"); }
        }

        private string content;
        public string Content
        {
            get { return content; }
            set { content = value; OnPropertyChanged("Content"); }
        }

        private string location;
        public string Location
        {
            get { return location; }
            set { location = value; OnPropertyChanged("Location"); }
        }

        private string phone;
        public string Phone
        {
            get { return phone; }
            set { phone = value; OnPropertyChanged("Phone"); }
        }

        private double volume;
        public double Volume
        {
            get { return volume; }
            set { volume = value; OnPropertyChanged("Volume"); }
        }

        private long farmTypeId;
        public long FarmTypeId
        {
            get { return farmTypeId; }
            set { farmTypeId = value; OnPropertyChanged("FarmTypeId"); }
        }

        private string farmTypeName;
        public string FarmTypeName
        {
            get { return farmTypeName; }
            set { farmTypeName = value; OnPropertyChanged("FarmTypeName"); }
        }

        private string image;
        public string Image
        {
            get { return image; }
            set { image = value; OnPropertyChanged("Image"); }
        }

        /// <summary>
        /// AddTime is formatted text, not a DateTime.
        /// </summary>
        private string addTime;
        public string AddTime
        {
            get { return addTime; }
            set { addTime = value; OnPropertyChanged("AddTime"); }
        }

        /// <summary>
        /// ImageUrl is stored next to Image. Neither is computed from the other here.
        /// </summary>
        private string imageUrl;
        public string ImageUrl
        {
            get { return imageUrl; }
            set { imageUrl = value; OnPropertyChanged("ImageUrl"); }
        }
    }

    /// <summary>
    /// 修改我的广播
    /// </summary>
    public class MyBroadcastDetailVM : RequiredFieldsVM
    {
        /// <summary>
        /// Uses the same required names and labels as BoardcastDetailVM. This class adds Id,
        /// FarmTypeName, Image, AddTime and ImageSrcFile.
        /// </summary>
        public MyBroadcastDetailVM() : base(new[] { "Title", "Phone", "Content" }, new[] { "标题", "电话", "内容" }) { }

        /// <summary>
        /// Id defaults to 0 until assigned.
        /// </summary>
        private long id;
        public long Id
        {
            get { return id; }
            set { id = value; OnPropertyChanged("Id"); }
        }

        private string title;
        public string Title
        {
            get { return title; }
            set { title = value; OnPropertyChanged("Title"); }
        }

        private string content;
        public string Content
        {
            get { return content; }
            set { content = value; OnPropertyChanged("Content"); }
        }

        private string location;
        public string Location
        {
            get { return location; }
            set { location = value; OnPropertyChanged("Location"); }
        }

        private string phone;
        public string Phone
        {
            get { return phone; }
            set { phone = value; OnPropertyChanged("Phone"); }
        }

        private double volume;
        public double Volume
        {
            get { return volume; }
            set { volume = value; OnPropertyChanged("Volume"); }
        }

        private long farmTypeId;
        public long FarmTypeId
        {
            get { return farmTypeId; }
            set { farmTypeId = value; OnPropertyChanged("FarmTypeId"); }
        }

        private string farmTypeName;
        public string FarmTypeName
        {
            get { return farmTypeName; }
            set { farmTypeName = value; OnPropertyChanged("FarmTypeName"); }
        }

        /// <summary>
        /// Image and ImageSrcFile are separate fields, so an existing image and a newly picked
        /// source file can be held at the same time.
        /// </summary>
        private string image;
        public string Image
        {
            get { return image; }
            set { image = value; OnPropertyChanged("Image"); }
        }

        private string addTime;
        public string AddTime
        {
            get { return addTime; }
            set { addTime = value; OnPropertyChanged("AddTime"); }
        }

        private string imageSrcFile;
        public string ImageSrcFile
        {
            get { return imageSrcFile; }
            set { imageSrcFile = value; OnPropertyChanged("ImageSrcFile"); }
        }

        /// <summary>
        /// Get-only list of farm types, filled by adding items rather than by replacing the
        /// collection.
        /// </summary>
        public ObservableCollection<FarmTypeVM> FarmTypeVMList { get; } = new ObservableCollection<FarmTypeVM>();
    }
}
