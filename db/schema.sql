-- The gateway's tables and procedures (MariaDB); loaded anew by start.sh
DROP DATABASE IF EXISTS pg;
CREATE DATABASE pg;
USE pg;

CREATE TABLE tblBank (
    sBankID VARCHAR(20) PRIMARY KEY,
    sBankName VARCHAR(100) NOT NULL,
    sBankURL VARCHAR(500) NOT NULL,
    sReturnURL VARCHAR(500) NOT NULL,
    bIsActive TINYINT(1) NOT NULL DEFAULT 1
);

CREATE TABLE tblBankCredentials (
    sBankID VARCHAR(20) PRIMARY KEY,
    sUserName VARCHAR(100) NOT NULL,
    sPassword VARCHAR(500) NOT NULL
);

CREATE TABLE tblRazorpayRequest (
    iRequestID INT AUTO_INCREMENT PRIMARY KEY,
    sOrderID VARCHAR(50) NOT NULL,
    sRequest TEXT NOT NULL,
    sAgencyID VARCHAR(50),
    sBankID VARCHAR(20),
    sProductID VARCHAR(50),
    dtCreated DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

DELIMITER //
CREATE PROCEDURE stp_GetActiveBankDetails(IN pBankID VARCHAR(20))
BEGIN
    SELECT sBankID, sBankName, sBankURL, sReturnURL FROM tblBank WHERE sBankID = pBankID AND bIsActive = 1;
END //

CREATE PROCEDURE stp_GetBankCredentials(IN pBankID VARCHAR(20))
BEGIN
    SELECT sUserName, sPassword FROM tblBankCredentials WHERE sBankID = pBankID;
END //

CREATE PROCEDURE stp_PGInsertRazorpayRequest(IN pOrderID VARCHAR(50), IN pRequest TEXT, IN pAgencyID VARCHAR(50), IN pBankID VARCHAR(20), IN pProductID VARCHAR(50))
BEGIN
    INSERT INTO tblRazorpayRequest (sOrderID, sRequest, sAgencyID, sBankID, sProductID) VALUES (pOrderID, pRequest, pAgencyID, pBankID, pProductID);
END //
DELIMITER ;

CREATE USER IF NOT EXISTS 'pg'@'127.0.0.1' IDENTIFIED BY 'pg';
GRANT ALL ON pg.* TO 'pg'@'127.0.0.1';
