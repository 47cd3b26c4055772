/*
 * Declares the remote contract for contact groups, and the contacts inside them, under
 * /api/PhoneBook. Group operations and contact deletion are GET calls with scalar parameters,
 * while creating and modifying contacts are POSTs. Writes return RemoteModel<object> and reads
 * return typed lists. Contacts link to groups through phoneBookGroupId.
 */
using System.Collections.Generic;
using Syteria.Biz.Entity.Remote;
using Syteria.Framework.Remote.Annotation;
using Syteria.Framework.Remote;

namespace Syteria.Biz.Remote
{
    [HttpMapping("", "/api/PhoneBook")]
    public interface IPhoneBookRemote
    {
        [GetMapping(RouteName = "getPhoneBookGroups")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<PhoneBookGroupRM>>> GetPhoneBookGroups();

        /// <summary>
        /// Groups are addressed by id and carry only a groupName, so renaming is all that
        /// ModifyPhoneBookGroup can change.
        /// </summary>
        [GetMapping(RouteName = "createPhoneBookGroup")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> CreatePhoneBookGroup([ParamMapping("groupName")] string groupName);
        [GetMapping(RouteName = "modifyPhoneBookGroup")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> ModifyPhoneBookGroup([ParamMapping("id")] long id, [ParamMapping("groupName")] string groupName);
        [GetMapping(RouteName = "removePhoneBookGroup")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> RemovePhoneBookGroup([ParamMapping("id")] long id);

        /// <summary>
        /// GetPhoneBooks always takes both a keyword and a group id. The long id has no default, so
        /// callers supply some value even when they are not filtering by group.
        /// </summary>
        [GetMapping(RouteName = "getPhoneBooks")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<List<PhoneBookRM>>> GetPhoneBooks([ParamMapping("keyword")] string keyword, [ParamMapping("phoneBookGroupId")] long phoneBookGroupId);
        /// <summary>
        /// Creating a contact takes a phoneBookGroupId, so each new contact is tied to a group such
        /// as one listed by GetPhoneBookGroups.
        /// </summary>
        [PostMapping(RouteName = "createPhoneBook")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> CreatePhoneBook([ParamMapping("contactName")] string contactName, [ParamMapping("phone")] string phone, [ParamMapping("phoneBookGroupId")] long phoneBookGroupId);
        [PostMapping(RouteName = "modifyPhoneBook")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> ModifyPhoneBook([ParamMapping("id")] long id, [ParamMapping("contactName")] string contactName, [ParamMapping("phone")] string phone, [ParamMapping("phoneBookGroupId")] long phoneBookGroupId);
        [GetMapping(RouteName = "deletedPhoneBook")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<RemoteModel<object>> DeletedPhoneBook([ParamMapping("id")] long id);

    }
}
