/*
 * Scrollable popup listing the player's friends, acting as its own table view data source.
 * appearWithFriendsArray stores the list and starts the appearing animation. The table then asks
 * for the row count and builds each row from the matching friend entry. The popup destroys its own
 * object once it has fully disappeared.
 */
using System.Collections.Generic;
using Facebook.Unity;
using Tacticsoft;
using UnityEngine;

public class FriendsPopup : Popup, ITableViewDataSource
{
    public UserBarBig m_cellPrefab;
    public TableView m_tableView;
    public int m_numRows;
    private int m_numInstancesCreated;

    private List<UserProfileData> friends;

    protected override void StartPopup()
    {
        base.StartPopup();
        this.m_tableView.dataSource = this;
    }

    public void loadAndShow()
    {

    }

    public void appearWithFriendsArray(List<UserProfileData> _friends)
    {
        friends = _friends;
        appear(0f, 1f);
    }

    public override void onAppearingUpdated(float value)
    {
        base.onAppearingUpdated(value);
    }

    public override void onAppearingStarted()
    {
        base.onAppearingStarted();
        this.gameObject.SetActive(true);
    }

    public override void onAppearingCompleted()
    {
        base.onAppearingCompleted();
        bgButton.interactable = true;
    }

    public override void onDisappearingStarted()
    {
        base.onDisappearingStarted();
        bgButton.interactable = false;
    }

    public override void onDisappearingCompleted()
    {
        base.onDisappearingCompleted();
        Destroy(this.gameObject);
    }

    public int GetNumberOfRowsForTableView(TableView tableView)
    {
        return friends.Count - 1;
    }

    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        // Every row takes the prefab's height.
        return (this.m_cellPrefab.transform as RectTransform).rect.height;
    }

    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        // Reuses a recycled cell when the table has one and instantiates a new one only otherwise.
        UserBarBig userbar = tableView.GetReusableCell(this.m_cellPrefab.reuseIdentifier) as UserBarBig;
        if (userbar == null)
        {
            userbar = Instantiate<UserBarBig>(this.m_cellPrefab);
        }
        userbar.name = "UserBar" + row;
        // Odd rows subtract an alpha of 1, so their background image becomes fully transparent
        // while even rows stay opaque white.
        float dark = row % 2 == 0 ? 0 : 1;
        userbar.image.color = Color.white - new Color(0,0,0,dark);
        UserProfileData data = friends[row];
        userbar.url = data.avatar;
        userbar.info = data.userName + " " + data.userSurname;
        return userbar;
    }

    public void TableViewCellVisibilityChanged(int row, bool isVisible)
    {
        if (isVisible)
        {
        }
    }
}
