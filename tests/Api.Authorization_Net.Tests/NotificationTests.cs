/*
 * Checks the Home read and write routes for notifications, news, config parameters, menus,
 * favourite menus, the mobile dashboard order and location switching, with every call made through
 * ServiceFixture.Home or PostHome as user 1. All classes in the "service" collection share one
 * running service and one set of databases, so anything written here stays for later tests in the
 * same run. The favourite test removes what it adds, and the dashboard test posts its own order
 * before checking anything.
 */
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xunit;
using static Api.Authorization_Net.Tests.ServiceFixture;

namespace Api.Authorization_Net.Tests
{
    [Collection("service")]
    public class NotificationTests
    {
        [Fact]
        public async Task NotificationsFilteredByEachField()
        {
            // Assert.Equal on sequences compares order too, so each title list also pins the order
            // the route returns. Both log queries fix employeeId and narrow by one more field, a
            // send code or a creation-date window.
            Assert.Equal(new[] { "Vacation approved" }, (await Home("GetNotificationServiceLog?employeeId=100&sendByCode=2")).Json.Select(n => (string)n["Title"]));
            Assert.Equal(new[] { "Payslip ready" }, (await Home("GetNotificationServiceLog?employeeId=100&fromCreationDate=2026-01-01&toCreationDate=2026-01-10")).Json.Select(n => (string)n["Title"]));
            Assert.Equal(new[] { "Request approved" }, (await Home("GetNotification?readingStatus=0")).Json.Select(n => (string)n["Title"]));
            Assert.Equal(new[] { "New task" }, (await Home("GetNotification?notificationTypeCode=2")).Json.Select(n => (string)n["Title"]));
            // The general list is sorted before comparing, so only its contents are checked and
            // not the route's order.
            Assert.Equal(new[] { "Office closed on Friday", "Your badge is ready" }, (await Home("GetGeneralNotifications")).Json.Select(n => (string)n["Title"]).OrderBy(t => t));
        }

        [Fact]
        public async Task NewsAndSettings()
        {
            Assert.Equal(new[] { "Annual party", "New canteen" }, (await Home("GetNews")).Json.Select(n => (string)n["Title"]));
            // Keys are compared unsorted, so this also pins the order in which the route lists a
            // category's parameters.
            Assert.Equal(new[] { "WFShowHijriDate", "WFMonthOfEndYear", "HideGeneralInformationData" }, (await Home("GetConfigParameterByCategory?configCategoryCode=2")).Json.Select(c => (string)c["ConfigKey"]));
        }

        [Fact]
        public async Task MenusByParentAndByPrivileges()
        {
            Assert.Equal(new[] { 11, 12, 13 }, (await Home("GetSystemMenubyParent?parentId=10")).Json.Select(m => (int)m["SystemMenuCode"]));
            // User 1's privileges reach menu 10 and all three of its children, while user 8's
            // reach only the Attendance menu.
            Assert.Equal(new[] { 10, 11, 12, 13 }, (await Home("GetUserSystemMenus?userCode=1")).Json.Select(m => (int)m["SystemMenuCode"]));
            Assert.Equal(new[] { "Attendance" }, (await Home("GetUserSystemMenus?userCode=8")).Json.Select(m => (string)m["MenuName"]));
        }

        [Fact]
        public async Task FavoriteMenusAreAddedListedAndRemoved()
        {
            // The save route answers with the new favourite's code as a bare JSON number, which is
            // reused below to build the expected listing and to delete.
            var code = (int)(await PostHome("SaveSecurityUserFavoriteMenu", new { SecurityUserCode = 2, SystemMenuCode = 12 })).Json;
            Assert.Equal(new[] { $"{code}:Vacations" }, (await Home("GetSecurityUserFavoriteMenu?userCode=2")).Json.Select(m => $"{m["SecurityUserFavoriteMenuCode"]}:{m["MenuName"]}"));
            // The remove route answers with a count of removed rows, 1 the first time and 0 once
            // the row is gone, so a repeated delete is not an error.
            Assert.Equal(1, (int)(await Home($"RemoveSecurityUserFavoriteMenu?securityUserFavoriteMenuCode={code}")).Json);
            Assert.Equal(0, (int)(await Home($"RemoveSecurityUserFavoriteMenu?securityUserFavoriteMenuCode={code}")).Json);
            // With no favourites left, the listing answers with a message instead of an empty
            // array.
            Assert.Equal("No data exist", (await Home("GetSecurityUserFavoriteMenu?userCode=2")).Message);
        }

        [Fact]
        public async Task DashboardOrderIsReplaced()
        {
            // Gives the following post an existing order to replace, whatever earlier tests left
            // behind.
            await PostHome("AddMobileDashboardOrder", new[] { new { DashboardItemCode = 3, OrderNo = 1 } });
            // The answer counts the items saved. The listing then comes back by OrderNo, item 4
            // (order 1) before item 5 (order 2), not in posted order.
            Assert.Equal(2, (int)(await PostHome("AddMobileDashboardOrder", new[] { new { DashboardItemCode = 5, OrderNo = 2 }, new { DashboardItemCode = 4, OrderNo = 1 } })).Json);
            Assert.Equal(new[] { 4, 5 }, (await Home("GetMobileDashboardOrder")).Json.Select(o => (int)o["DashboardItemCode"]));
            // a body that is not a list is refused and leaves the order as it was
            Assert.Equal(HttpStatusCode.NotAcceptable, (await PostHome("AddMobileDashboardOrder", new { DashboardItemCode = 9, OrderNo = 1 })).Status);
            Assert.Equal(new[] { 4, 5 }, (await Home("GetMobileDashboardOrder")).Json.Select(o => (int)o["DashboardItemCode"]));
        }

        [Fact]
        public async Task ChangeLocationToTheUsersLocationsOnly()
        {
            var factory = (await Home("ChangeLocation?locationCode=2")).Json;
            // Flattens location code, main-location flag, authority code and the comma-joined
            // authority list into one string, so one assertion checks all four fields.
            Assert.Equal("2 False 0 4", $"{factory["LocationCode"]} {factory["IsMainLocation"]} {factory["UserAuthorityCode"]} {string.Join(",", factory["UserAuthorities"])}");
            var head = (await Home("ChangeLocation?locationCode=1")).Json;
            Assert.Equal("1 True 3 3", $"{head["LocationCode"]} {head["IsMainLocation"]} {head["UserAuthorityCode"]} {string.Join(",", head["UserAuthorities"])}");
            // A location the user does not have must come back as a JSON null body; an empty body
            // would leave Json null, and this call would then throw.
            Assert.Null((await Home("ChangeLocation?locationCode=9")).Json.ToObject<object>());
        }
    }
}
