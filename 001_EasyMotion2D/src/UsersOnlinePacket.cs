/*
 * Requests one page of the online users list from info_board/users_online/, sending the page as an
 * integer field.
 */
using System;

// Параметры:
//     page: номер страницы
class UsersOnlinePacket : Packet
{
    internal UsersOnlinePacket(Int32 page)
    {
        this.m_form.AddIntField("page", page);
    }

    override internal String GetAddUrl()
    {
        return "info_board/users_online/";
    }

    override internal string GetModelName()
    {
        return "online";
    }
}
