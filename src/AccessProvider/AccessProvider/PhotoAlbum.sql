-- MariaDB stand-ins for the PhotoAlbum databases: AccessPhotoAlbum for the Access file (OleDal),
-- PhotoAlbum for SQL Server (SQLDal). Load with: mysql < PhotoAlbum.sql
CREATE DATABASE IF NOT EXISTS AccessPhotoAlbum;
CREATE DATABASE IF NOT EXISTS PhotoAlbum;
CREATE USER IF NOT EXISTS 'photoalbum'@'127.0.0.1' IDENTIFIED BY 'photoalbum';
GRANT ALL ON AccessPhotoAlbum.* TO 'photoalbum'@'127.0.0.1';
GRANT ALL ON PhotoAlbum.* TO 'photoalbum'@'127.0.0.1';

DELIMITER //
USE AccessPhotoAlbum//
CREATE TABLE IF NOT EXISTS Photos (ID INT AUTO_INCREMENT PRIMARY KEY, RL INT, L1 INT, L2 INT, L3 INT, L4 INT, Level INT,
    ItemType TEXT, Name TEXT, `Desc` TEXT)//
CREATE OR REPLACE PROCEDURE proc_PhotosDelete(pID INT) DELETE FROM Photos WHERE ID = pID//
CREATE OR REPLACE PROCEDURE proc_PhotosInsert(pRL INT, pL1 INT, pL2 INT, pL3 INT, pL4 INT, pItemType TEXT, pName TEXT, pDesc TEXT)
    INSERT INTO Photos (RL, L1, L2, L3, L4, ItemType, Name, `Desc`) VALUES (pRL, pL1, pL2, pL3, pL4, pItemType, pName, pDesc)//
CREATE OR REPLACE PROCEDURE proc_PhotosUpdate(pID INT, pRL INT, pL1 INT, pL2 INT, pL3 INT, pL4 INT, pItemType TEXT, pName TEXT, pDesc TEXT)
    UPDATE Photos SET RL = pRL, L1 = pL1, L2 = pL2, L3 = pL3, L4 = pL4, ItemType = pItemType, Name = pName, `Desc` = pDesc
    WHERE ID = pID//
CREATE OR REPLACE PROCEDURE proc_PhotosSelect() SELECT * FROM Photos ORDER BY ID//

USE PhotoAlbum//
CREATE TABLE IF NOT EXISTS Photos (ID INT AUTO_INCREMENT PRIMARY KEY, RL INT, L1 INT, L2 INT, L3 INT, L4 INT, Level INT,
    ItemType TEXT, Name TEXT, `Desc` TEXT)//
CREATE OR REPLACE PROCEDURE proc_PhotosDelete(pID INT) DELETE FROM Photos WHERE ID = pID//
CREATE OR REPLACE PROCEDURE proc_PhotosInsert(OUT pID INT, pRL INT, pL1 INT, pL2 INT, pL3 INT, pL4 INT, pItemType TEXT, pName TEXT, pDesc TEXT)
BEGIN
    INSERT INTO Photos (RL, L1, L2, L3, L4, ItemType, Name, `Desc`) VALUES (pRL, pL1, pL2, pL3, pL4, pItemType, pName, pDesc);
    SET pID = LAST_INSERT_ID();
END//
CREATE OR REPLACE PROCEDURE proc_PhotosUpdate(pID INT, pRL INT, pL1 INT, pL2 INT, pL3 INT, pL4 INT, pItemType TEXT, pName TEXT, pDesc TEXT)
    UPDATE Photos SET RL = pRL, L1 = pL1, L2 = pL2, L3 = pL3, L4 = pL4, ItemType = pItemType, Name = pName, `Desc` = pDesc
    WHERE ID = pID//
CREATE OR REPLACE PROCEDURE proc_PhotosSelect() SELECT * FROM Photos ORDER BY ID//
DELIMITER ;
