/*
 * Search filters and result shapes for notifications, news, config parameters and menus. In the
 * search classes every filter except the employee id or user code is nullable, so any of them may
 * be left null.
 */
using System;

namespace Models.Authorization_Net
{
    public class EmployeeNotificationSearch
    {
        public int EmployeeId { get; set; }
        /// <summary>
        /// A byte? here but an int? in NotificationModel.SendByCode, so a value moves from model to
        /// search only through a cast.
        /// </summary>
        public byte? SendByCode { get; set; }
        public int? NotificationTemplateTypeCode { get; set; }
        public DateTime? FromCreationDate { get; set; }
        /// <summary>
        /// From and to are separate nullable bounds, and either may be null on its own.
        /// </summary>
        public DateTime? ToCreationDate { get; set; }
    }

    public class NotificationSearch
    {
        public int UserCode { get; set; }
        public int? NotificationTypeCode { get; set; }
        public DateTime? FromCreationDate { get; set; }
        public DateTime? ToCreationDate { get; set; }
        /// <summary>
        /// Nullable in the search but a plain int in NotificationModel, where it defaults to 0.
        /// </summary>
        public int? ReadingStatus { get; set; }
    }

    public class NotificationModel
    {
        public int ID { get; set; }
        public int? SendByCode { get; set; }
        public int? NotificationTypeCode { get; set; }
        public int? NotificationTemplateTypeCode { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
        public DateTime? CreationDate { get; set; }
        public int ReadingStatus { get; set; }
    }

    public class NewsModel
    {
        public int NewsCode { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
        public DateTime? NewsDate { get; set; }
    }

    public class ConfigParameterModel
    {
        public int ConfigParameterCode { get; set; }
        public string ConfigKey { get; set; }
        /// <summary>
        /// The value is a string whatever the setting, so a caller must parse numbers or flags
        /// itself.
        /// </summary>
        public string ConfigValue { get; set; }
        public int? ConfigCategoryCode { get; set; }
        public string Description { get; set; }
    }

    public class SystemMenuModel
    {
        public int SystemMenuCode { get; set; }
        /// <summary>
        /// A null ParentId leaves a menu without a parent.
        /// </summary>
        public int? ParentId { get; set; }
        public string MenuName { get; set; }
        public string Url { get; set; }
        public int? OrderNo { get; set; }
    }

    public class SaveUserFavoriteMenuDto
    {
        public int SecurityUserCode { get; set; }
        public int SystemMenuCode { get; set; }
    }

    /// <summary>
    /// Inherits all SystemMenuModel fields and adds the code of its own favorite row.
    /// </summary>
    public class SecurityUserFavoriteMenuModel : SystemMenuModel
    {
        public int SecurityUserFavoriteMenuCode { get; set; }
    }

    public class MobileDashboardOrderModel
    {
        public int DashboardItemCode { get; set; }
        /// <summary>
        /// Non-nullable, so an unset order is 0.
        /// </summary>
        public int OrderNo { get; set; }
    }
}
