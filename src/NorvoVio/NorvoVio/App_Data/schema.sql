-- NorvoVio's database. Columns stand in the order that SqlHelper's index-based reads expect.
-- Dates are DATETIME: the code stores 0001-01-01 for "no date".

CREATE TABLE Roles (
  RoleID INT NOT NULL PRIMARY KEY,
  RoleName VARCHAR(50) NOT NULL
);

CREATE TABLE Users (
  UserID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  FirstName VARCHAR(100),
  LastName VARCHAR(100),
  RoleID INT NOT NULL,
  Email VARCHAR(255),
  Password VARCHAR(255),
  Rate DECIMAL(10,2) NOT NULL DEFAULT 0,
  SocialInsuranceNo VARCHAR(50),
  CreatedBy INT NOT NULL DEFAULT 0,
  CreatedOn DATETIME NOT NULL,
  ModifiedBy INT NOT NULL DEFAULT 0,
  ModifiedOn DATETIME NOT NULL,
  ImagePath VARCHAR(255),
  Status VARCHAR(50),
  ToolIds VARCHAR(1000) NOT NULL DEFAULT '0',
  RetunDate DATETIME NOT NULL
);

CREATE TABLE JobTypes (
  JobTypeID INT NOT NULL PRIMARY KEY,
  JobType VARCHAR(100) NOT NULL
);

CREATE TABLE Clients (
  ClientID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ClientName VARCHAR(255),
  ClientDescription TEXT,
  CreatedBy INT NOT NULL DEFAULT 0,
  CreatedOn DATETIME NOT NULL,
  ModifiedBy INT NOT NULL DEFAULT 0,
  ModifiedOn DATETIME NOT NULL
);

CREATE TABLE Jobs (
  JobID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  JobName VARCHAR(255),
  JobNumber VARCHAR(100),
  Client VARCHAR(255),
  JobDescription TEXT,
  ContractCost DECIMAL(18,2) NOT NULL DEFAULT 0,
  TimeSummaryCost DECIMAL(18,2) NOT NULL DEFAULT 0,
  MaterialSummaryCost DECIMAL(18,2) NOT NULL DEFAULT 0,
  OtherDescription TEXT,
  StartDate DATETIME NOT NULL,
  EndDate DATETIME NOT NULL,
  JobTypeID INT NOT NULL,
  Deleted TINYINT(1) NOT NULL DEFAULT 0,
  CreatedOn DATETIME NOT NULL,
  CreatedBy INT NOT NULL DEFAULT 0,
  ModifiedBy INT NOT NULL DEFAULT 0,
  ModifiedOn DATETIME NOT NULL,
  ClientID INT NOT NULL,
  JobType VARCHAR(100)
);

CREATE TABLE PreTasks (
  PreTaskID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  PreTaskNumber VARCHAR(100),
  PreTaskName VARCHAR(255),
  PreTaskDescription TEXT,
  CreatedDate DATETIME NOT NULL,
  JobTypeID INT NOT NULL DEFAULT 0
);

CREATE TABLE Tasks (
  TaskID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  TaskName VARCHAR(255),
  TaskDescription TEXT,
  JobID INT NOT NULL,
  Deleted TINYINT(1) NOT NULL DEFAULT 0,
  TaskTypeID INT NOT NULL DEFAULT 0,
  AssignedUserID INT NOT NULL DEFAULT 0,
  CreatedBy INT NOT NULL DEFAULT 0,
  CreatedOn DATETIME NOT NULL,
  ModifiedBy INT NOT NULL DEFAULT 0,
  ModifiedOn DATETIME NOT NULL,
  TaskStatusID INT NULL,
  TaskStatusReason VARCHAR(255)
);

CREATE TABLE JobDetails (
  JobDetailID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  JobID INT NOT NULL,
  MaterialName VARCHAR(255),
  MaterialDescription TEXT,
  MaterialAmount DECIMAL(18,2) NOT NULL DEFAULT 0,
  AttachmentFilePath VARCHAR(255),
  CreatedBy INT NOT NULL,
  CreatedOn DATETIME NOT NULL,
  ModifiedBy INT NOT NULL DEFAULT 0,
  ModifiedOn DATETIME NOT NULL,
  JobTask VARCHAR(255),
  JobType VARCHAR(100),
  JobName VARCHAR(255),
  Approval INT NOT NULL DEFAULT 0,
  TaskID INT NOT NULL
);

-- TaskLogID goes in step with JobDetails.JobDetailID: each entry inserts one row in both
CREATE TABLE TaskLogs (
  TaskLogID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  TaskID INT NOT NULL,
  Latitude VARCHAR(50),
  Longitude VARCHAR(50),
  StartDate DATETIME NOT NULL,
  EndDate DATETIME NOT NULL,
  IsManualEntry TINYINT(1) NOT NULL DEFAULT 0,
  CreatedBy INT NOT NULL,
  CreatedOn DATETIME NOT NULL,
  ModifiedOn DATETIME NOT NULL,
  ModifiedBy INT NOT NULL DEFAULT 0
);

CREATE TABLE AdminNotifications (
  AdminNotificationsID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  EmployeeName VARCHAR(255),
  JobName VARCHAR(255),
  JobTask VARCHAR(255),
  JobType VARCHAR(100),
  StartTime DATETIME NOT NULL,
  EndTime DATETIME NOT NULL,
  Latitude VARCHAR(50),
  Longitude VARCHAR(50),
  Reason TEXT,
  JobDetailID INT NOT NULL,
  AttachmentFilePath VARCHAR(255),
  ReApprove INT NOT NULL DEFAULT 0,
  JobNumber VARCHAR(100)
);

CREATE TABLE Tools (
  ToolID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ToolName VARCHAR(255),
  ToolSerialNumber VARCHAR(100),
  InventryNumber INT NOT NULL,
  ToolType VARCHAR(100),
  CreatedDate DATETIME NOT NULL,
  ModifiedDate DATETIME NOT NULL,
  CreatedBy INT NOT NULL DEFAULT 0,
  Name VARCHAR(255)
);

INSERT INTO Roles (RoleID, RoleName) VALUES (1, 'Admin'), (2, 'Supervisor'), (3, 'Employee'), (4, 'SuperAdmin');

INSERT INTO JobTypes (JobTypeID, JobType) VALUES (1, 'Time and Material'), (2, 'Contract'), (3, 'Other');

-- Passwords (see the README) as EncryptionLibrary.EncryptText(password, "PASSPHRASE_PLACEHOLDER")
INSERT INTO Users (UserID, FirstName, LastName, RoleID, Email, Password, Rate, SocialInsuranceNo, CreatedBy, CreatedOn, ModifiedBy, ModifiedOn, ImagePath, Status, ToolIds, RetunDate) VALUES
  (1, 'Adam', 'Admin', 1, 'adam@norvovio.local', 'SVsu7UBwsAE+bm6ftvaIVQ==', 0, '', 4, NOW(), 1, NOW(), 'NA.png', 'NotGiven', '0', '0001-01-01 00:00:00'),
  (2, 'Sam', 'Supervisor', 2, 'sam@norvovio.local', 'r9/LeE2B5HS0xeEBV2ODOA==', 0, '', 4, NOW(), 1, NOW(), 'NA.png', 'NotGiven', '0', '0001-01-01 00:00:00'),
  (3, 'Emma', 'Employee', 3, 'emma@norvovio.local', 'iZnz4fZIuTzyKmFxkX9CjA==', 25, '', 4, NOW(), 1, NOW(), 'NA.png', 'NotGiven', '0', '0001-01-01 00:00:00'),
  (4, 'Sara', 'SuperAdmin', 4, 'sara@norvovio.local', 'Psz/hAX5evSBmx+VMF5wjw==', 0, '', 4, NOW(), 1, NOW(), 'NA.png', 'NotGiven', '0', '0001-01-01 00:00:00');
