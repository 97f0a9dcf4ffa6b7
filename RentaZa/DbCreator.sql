-- Tables, procedures and the first user of the JALSALIX database; DataBase.CreateDatabase runs
-- it batch by batch (split on GO). The admin (Id 1, every right) signs in as admin / Admin@123.
CREATE TABLE Users
(
    Id INT IDENTITY(1,1) PRIMARY KEY,
    UserTypeId INT,
    Username NVARCHAR(100),
    Password NVARCHAR(100),
    DeviceModification BIT,
    Live BIT,
    PTZ BIT,
    Playback BIT,
    Export BIT
);

CREATE TABLE Devices
(
    ID INT IDENTITY(1,1) PRIMARY KEY,
    DeviceType INT,
    Name NVARCHAR(100),
    Username NVARCHAR(100),
    Password NVARCHAR(100),
    IPAddress NVARCHAR(100),
    ChannelNo NVARCHAR(20),
    Frk INT,
    UserId INT,
    IsPTZ BIT,
    Status INT,
    RecStatus INT
);

CREATE TABLE DeviceUserMapping
(
    UserId INT,
    DeviceId INT
);

CREATE TABLE Layouts
(
    LayoutId INT IDENTITY(1,1) PRIMARY KEY,
    LayoutName NVARCHAR(100),
    LayoutDescription NVARCHAR(255),
    UserID INT,
    TotalScreens NVARCHAR(50),
    DefaultLayout BIT
);

CREATE TABLE DeviceLayoutMapping
(
    LayoutID INT,
    PanelId NVARCHAR(100),
    DeviceId INT
);

CREATE TABLE IncidentEvents
(
    ID INT IDENTITY(1,1) PRIMARY KEY,
    [Time] DATETIME,
    Device_ID INT,
    Device_Type INT,
    Device_Name NVARCHAR(100),
    Message NVARCHAR(MAX),
    Incident_Category NVARCHAR(100),
    Incident_SubCategory NVARCHAR(100),
    Site NVARCHAR(100),
    Area NVARCHAR(100),
    Zone_or_Building NVARCHAR(100),
    Incident_State NVARCHAR(50),
    Event_Type INT,
    Zone_ID INT,
    OWNER NVARCHAR(100),
    S_Para1 NVARCHAR(255),
    S_Para2 NVARCHAR(255),
    S_Para3 NVARCHAR(255),
    S_Para4 NVARCHAR(255),
    S_Para5 NVARCHAR(255),
    N_Para1 INT,
    N_Para2 INT,
    N_Para3 INT,
    N_Para4 INT,
    N_Para5 INT,
    T_Para1 DATETIME,
    T_Para2 DATETIME,
    T_Para3 DATETIME,
    Alerts_Sent INT,
    Recording_IDs NVARCHAR(255),
    Rec_No INT,
    serverid INT,
    alarm_Status INT,
    Action_Result_Message NVARCHAR(255),
    Event_Time DATETIME
);
GO

-- @ID 0 or less (or NULL) inserts the device and returns its new id in @ID; a positive @ID
-- updates that device.
CREATE PROCEDURE In_InsertNVR
    @ID INT OUTPUT,
    @DeviceType INT,
    @Name NVARCHAR(100),
    @Username NVARCHAR(100),
    @Password NVARCHAR(100),
    @IPAddress NVARCHAR(100),
    @ChannelNo NVARCHAR(20),
    @Frk INT,
    @UserId INT,
    @IsPTZ BIT,
    @Status INT,
    @RecStatus INT
AS
BEGIN
    IF @ID IS NULL OR @ID <= 0
    BEGIN
        INSERT INTO Devices (DeviceType, Name, Username, Password, IPAddress, ChannelNo, Frk, UserId, IsPTZ, Status, RecStatus)
        VALUES (@DeviceType, @Name, @Username, @Password, @IPAddress, @ChannelNo, @Frk, @UserId, @IsPTZ, @Status, @RecStatus);
        SET @ID = SCOPE_IDENTITY();
    END
    ELSE
    BEGIN
        UPDATE Devices
        SET DeviceType = @DeviceType, Name = @Name, Username = @Username, Password = @Password,
            IPAddress = @IPAddress, ChannelNo = @ChannelNo, Frk = @Frk, UserId = @UserId,
            IsPTZ = @IsPTZ, Status = @Status, RecStatus = @RecStatus
        WHERE ID = @ID;
    END
END
GO

-- The same for users.
CREATE PROCEDURE InsUpd_User
    @ID INT OUTPUT,
    @UserTypeId INT,
    @Username NVARCHAR(100),
    @Password NVARCHAR(100),
    @DeviceModification BIT,
    @Live BIT,
    @PTZ BIT,
    @Playback BIT,
    @Export BIT
AS
BEGIN
    IF @ID IS NULL OR @ID <= 0
    BEGIN
        INSERT INTO Users (UserTypeId, Username, Password, DeviceModification, Live, PTZ, Playback, Export)
        VALUES (@UserTypeId, @Username, @Password, @DeviceModification, @Live, @PTZ, @Playback, @Export);
        SET @ID = SCOPE_IDENTITY();
    END
    ELSE
    BEGIN
        UPDATE Users
        SET UserTypeId = @UserTypeId, Username = @Username, Password = @Password,
            DeviceModification = @DeviceModification, Live = @Live, PTZ = @PTZ,
            Playback = @Playback, Export = @Export
        WHERE Id = @ID;
    END
END
GO

-- Every device for an admin (user type 1), the devices mapped to the user otherwise.
CREATE PROCEDURE GetDevicesByUser
    @UserId INT,
    @UserTypeId INT
AS
BEGIN
    IF @UserTypeId = 1
        SELECT * FROM Devices ORDER BY ID;
    ELSE
        SELECT d.* FROM Devices d
        INNER JOIN DeviceUserMapping m ON m.DeviceId = d.ID
        WHERE m.UserId = @UserId
        ORDER BY d.ID;
END
GO

INSERT INTO Users (UserTypeId, Username, Password, DeviceModification, Live, PTZ, Playback, Export)
VALUES (1, 'admin', 'Admin@123', 1, 1, 1, 1, 1);
GO
