namespace ZALRELIN.Device.AppData.Data.Kik.AndroidKik
{
    internal static class KikSql
    {
        /// <summary>
        /// The left join keeps chats that have no messages, with a count of 0. A message counts as
        /// unread when read_state is null or 0. Chats are ordered by sort_order, highest first.
        /// </summary>
        public const string SelectChats =
            "select c._id as id, c.bin_id as binid, c.sort_order as sortorder, " +
            "count(m._id) as msgcount, " +
            "count(case when m._id is not null and ifnull(m.read_state, 0) = 0 then 1 end) as unreadcount " +
            "from chatMetaInfTable c " +
            "left join messagesTable m on m.bin_id = c.bin_id " +
            "group by c._id, c.bin_id, c.sort_order " +
            "order by c.sort_order desc";

        public const string SelectContacts =
            "select _id as id, jid, display_name as displayname, local_name as localname, user_name as username, is_group as isgroup " +
            "from KIKcontactsTable";

        public const string SelectMembers =
            "select _id as id, group_id as groupid, member_jid as memberjid, is_admin as isadmin " +
            "from memberTable";

        /// <summary>
        /// Messages are ordered by timestamp, then _id, so equal timestamps keep a stable order.
        /// </summary>
        public const string SelectMessagesByBinId =
            "select _id as id, body, partner_jid as partnerjid, was_me as wasme, read_state as readstate, uid, timestamp, bin_id as binid, sys_msg as sysmsg, stat_msg as statmsg, stat_user_jid as statuserjid, content_id as contentid, app_id as appid from messagesTable where bin_id = @binid order by timestamp, _id";

        /// <summary>
        /// This is the same ordering reversed with limit 1, so it returns the row that
        /// SelectMessagesByBinId lists last.
        /// </summary>
        public const string SelectLastMessageByBinId =
            "select _id as id, body, partner_jid as partnerjid, was_me as wasme, read_state as readstate, uid, timestamp, bin_id as binid, sys_msg as sysmsg, stat_msg as statmsg, stat_user_jid as statuserjid, content_id as contentid, app_id as appid from messagesTable where bin_id = @binid order by timestamp desc, _id desc limit 1";

        /// <summary>
        /// One content_id may match several rows, which are returned in _id order.
        /// </summary>
        public const string SelectContentByContentId =
            "select _id as id, content_id as contentid, content_type as contenttype, content_name as contentname, content_string as contentstring from KIKContentTable where content_id = @contentid order by _id";

        public const string SelectContentUriByContentId =
            "select _id as id, content_id as contentid, content_uri as contenturi, file_content_type as filecontenttype from KIKContentURITable where content_id = @contentid order by _id";

        /// <summary>
        /// An owner candidate is a non-group contact whose jid never appears as a partner_jid. Null
        /// or empty partner_jid values are filtered out first, because a NULL in the subquery would
        /// make "not in" match no rows.
        /// </summary>
        public const string SelectOwnerCandidates =
            "select _id as id, jid, display_name as displayname, local_name as localname, user_name as username, is_group as isgroup " +
            "from KIKcontactsTable " +
            "where is_group = 0 and jid not in (select distinct partner_jid from messagesTable where ifnull(partner_jid, '') <> '') " +
            "order by _id";
    }
}
